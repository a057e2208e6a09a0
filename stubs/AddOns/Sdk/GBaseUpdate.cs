// Stand-in for the G-Update SDK's GBaseUpdate (SDK not on this machine).
using System;
using System.Collections;

public enum GUpdateStatus
{
	NONE,
	CHECKING,
	DONE,
}

public enum GUpdateEvent
{
	CHECK_NETWORK,
	CHECK_UPDATE_RESULT,
	DOWNLOAD_START,
	DOWNLOAD_PROGRESS,
	DOWNLOAD_FINISH,
	CHECK_MD5_START,
	CHECK_MD5_FINISH,
	ERROR,
}

/// <summary>
/// Checks the installed package against the update service. On this machine the installed
/// package is the latest, so a check finds the network up and no update needed.
/// </summary>
public class GBaseUpdate
{
	private static GBaseUpdate instance;

	public static GBaseUpdate Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GBaseUpdate();
			}
			return instance;
		}
	}

	public GUpdateStatus currentStatus { get; private set; }

	public void ResetStatus()
	{
		currentStatus = GUpdateStatus.NONE;
	}

	/// <summary>
	/// Reports CHECK_NETWORK with 1 (connected) and CHECK_UPDATE_RESULT with 0 (no update), then
	/// ends with the status DONE.
	/// </summary>
	public IEnumerator CheckVersionGUpdate(string _type, Action<GUpdateEvent, int, string> _onEvent, Action<int, int> _onProgress)
	{
		currentStatus = GUpdateStatus.CHECKING;
		if (_onEvent != null)
		{
			_onEvent(GUpdateEvent.CHECK_NETWORK, 1, string.Empty);
		}
		yield return null;

		currentStatus = GUpdateStatus.DONE;
		if (_onEvent != null)
		{
			_onEvent(GUpdateEvent.CHECK_UPDATE_RESULT, 0, string.Empty);
		}
	}

	/// <summary>
	/// Downloads the new package after a check found one; a check here never finds one, so there
	/// is nothing to download.
	/// </summary>
	public void StartUpdate()
	{
	}
}
