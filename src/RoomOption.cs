/*
 * Holds a string-keyed map of integers, created empty with every instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoomOption {
	public Dictionary<string,int> data = new Dictionary<string, int>();
}
