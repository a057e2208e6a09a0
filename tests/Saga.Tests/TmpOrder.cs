using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Xunit.Abstractions;

[assembly: TestCollectionOrderer("Saga.Tests.TmpOrder", "Saga.Tests")]

namespace Saga.Tests
{
	public class TmpOrder : ITestCollectionOrderer
	{
		public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> _collections)
		{
			string seed = Environment.GetEnvironmentVariable("SUITE_ORDER");
			List<ITestCollection> list = _collections.OrderBy(c => c.DisplayName).ToList();
			if (seed == "rev") list.Reverse();
			else if (seed != null) { Random r = new Random(int.Parse(seed)); list = list.OrderBy(c => r.Next()).ToList(); }
			System.IO.File.AppendAllText("/tmp/order.txt", seed + ": " + string.Join(" ", list.Select(c => c.DisplayName.Replace("Test collection for Saga.Tests.", ""))) + "\n");
			return list;
		}
	}
}
