/*
 * Turns a press and release on the UI into a flick direction and calls the callbacks registered
 * for it. MouseDown stores the touch position and time, MouseUp classifies the gesture, and
 * Dispatch runs the callbacks. Registrations live in one static dictionary shared by every
 * instance; it is created on the first Register and cleared when any instance is destroyed.
 */
using UnityEngine;		
using System.Collections.Generic;

namespace ScenarioEngine {
public class Flicker : MonoBehaviour {
	public enum Direction {Left, Right, Up, Down, NoMove, TimeOver}

	private struct FlickerItem {
		public System.Action callback;
		public Direction direction;
		/// <summary>
		/// When true, Dispatch unregisters the entry before calling it, so it fires once.
		/// </summary>
		public bool isAutoDelete;

		public FlickerItem (System.Action callback, Direction direction, bool isAutoDelete)
		{
			this.callback = callback;
			this.direction = direction;
			this.isAutoDelete = isAutoDelete;
		}
	}

	private static Dictionary<Direction, List<FlickerItem>> list = null;
	
	private float pressTime;
	private Vector2 pressPos = new Vector2();
	
	public static void Register(Direction direction, System.Action callback)
	{
		Register(direction, callback, true);
	}
	
	public static void Register(Direction direction, System.Action callback, bool isAutoDelete)
	{
		if (callback == null) {
			return;
		}
		
		if (list == null) {
			list = new Dictionary<Direction, List<FlickerItem>>();
		}
		
		if (!(list.ContainsKey(direction))) {
			list[direction] = new List<FlickerItem>();
		}
		
		list[direction].Add(new FlickerItem(callback, direction, isAutoDelete));
	}
	
	public static void Unregister(Direction direction, System.Action callback)
	{
		if (callback == null) {
			return;
		}
		
		if (list == null) {
			return;
		}
		
		if (!(list.ContainsKey(direction))) {
			return;
		}
		
		foreach (FlickerItem item in list[direction]) {
			if (item.callback == callback) {
				list[direction].Remove(item);
				return;	
			}
		}
	}
	
	private void OnDestroy()
	{
		// Clears the registrations of every direction, not just this instance's.
		list = null;
	}

	public void MouseDown()
	{
		pressPos = UICamera.currentTouch.pos;
		pressTime = Time.time;
	}
	
	public void MouseUp()
	{
		if (list == null) {
			return;
		}
					
		Vector2 upPos = UICamera.currentTouch.pos;		
		float upTime = Time.time;
		
		float flickTime = Setting.flick.time;
		float flickDistance = Setting.flick.distance;
		
		// A press held longer than Setting.flick.time counts as TimeOver, whatever the movement.
		if (upTime - pressTime > flickTime) {
		Debugger.Log("Flick: click time is ", upTime - pressTime);
			Dispatch(Direction.TimeOver);
			return;
		}
		
		float x = Mathf.Abs(upPos.x - pressPos.x);
		float y = Mathf.Abs(upPos.y - pressPos.y);
		
		Debugger.Log("Flick: move distance x is " + x + " and y is " + y);
		
		if (x < flickDistance && y < flickDistance) {
			Dispatch(Direction.NoMove);
			return;
		}
		
		// The larger axis wins, and a tie goes vertical: with press (100,100), release (160,120)
		// and distance 30, x is 60 and y is 20, so Right fires.
		if (x > y) {
			if (upPos.x > pressPos.x) {
				Debugger.Log("Flick: right");
				Dispatch(Direction.Right);
			} else {
				Debugger.Log("Flick: left");		
				Dispatch(Direction.Left);
			}
		} else {
			if (upPos.y > pressPos.y) {
				Debugger.Log("Flick: up");		
				Dispatch(Direction.Up);
			} else {
				Debugger.Log("Flick: down");		
				Dispatch(Direction.Down);
			}
		}
	}

	public static void Dispatch(Direction direction)
	{
		if (!(list.ContainsKey(direction))) {
			return;
		}

		List<FlickerItem> removeList = list[direction];
		
		int i = 0;
		// count caps the run at the entries present when dispatch began, so entries added by
		// callbacks wait for the next dispatch. An auto-deleted entry leaves the list, so i stays
		// put.
		int count = removeList.Count;
		while (count > i && removeList.Count > i) {
			FlickerItem item = removeList[i];
			System.Action callback = item.callback;
			
			if (item.isAutoDelete) {
				Unregister(direction, callback);
				count --;
				callback();
			} else {
				callback();
				i ++;
			}
		}
	}
}
} // end of namesapce
