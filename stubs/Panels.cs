// Stand-ins of the promo and purchase panels (not the panels themselves) that the scripts message
// through MenuManageSendObj and RaceManageSendObj. Each records what it is told, for the host to
// print, and answers unpaid: it never buys or unlocks anything.
using System.Collections.Generic;
using UnityEngine;

public class PanelStandIn : MonoBehaviour
{
	/// <summary>What the panels were told, in order; a message repeated at once is kept once.</summary>
	public static readonly List<string> Told = new List<string>();

	protected void Record(string what)
	{
		what = name + ": " + what;
		if (Told.Count == 0 || Told[Told.Count - 1] != what) Told.Add(what);
	}
}

/// <summary>The menu's panel manager.</summary>
public class MenuManage : PanelStandIn
{
	public void SetMenuID(int id) => Record("SetMenuID(" + id + ")");
	public void ShowRiderPanel() => Record("ShowRiderPanel()");
	public void SetStageLockedPanel(bool show) => Record("SetStageLockedPanel(" + show + ")");
	public void SetCurrentStageLevel(int level) => Record("SetCurrentStageLevel(" + level + ")");
	public void SetCurrentStageMode(string mode) => Record("SetCurrentStageMode(" + mode + ")");
	public void SetCarsLockedPanel(int car) => Record("SetCarsLockedPanel(" + car + ")");
	public void SetSelectCarsIndex(int car) => Record("SetSelectCarsIndex(" + car + ")");
	public void SetNoQuit() => Record("SetNoQuit()");
	public void UpdateCarName(int car) => Record("UpdateCarName(" + car + ")");
}

/// <summary>The race's panel manager. The pre-race panel closes at once: it tells the game object to go on.</summary>
public class RaceManage : PanelStandIn
{
	public GameObject Game;

	public void OpenRaceCarUnlockedPanel(string kind)
	{
		Record("OpenRaceCarUnlockedPanel(" + kind + ")");
		Game.SendMessage("SetGameState");
	}

	public void CloseRaceCarUnlockedPanel() => Record("CloseRaceCarUnlockedPanel()");
	public void OpenCommandedPanel(bool paused) => Record("OpenCommandedPanel(" + paused + ")");
	public void CloseCommandedPanel(bool paused) => Record("CloseCommandedPanel(" + paused + ")");
	public void SetisOpenRaceCarFalse() => Record("SetisOpenRaceCarFalse()");
	public void SetGameState(int state) => Record("SetGameState(" + state + ")");
}
