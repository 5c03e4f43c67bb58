/*
 * Shows the last five Unity log messages, each prefixed with Time.time, in a 140-pixel strip at
 * the bottom of the screen. The queue is static, so all instances share it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Logger : MonoBehaviour
{
	static Queue<string> queue = new Queue<string>(6);
	void OnEnable()
	{
		Application.RegisterLogCallback(HandleLog);
	}
	
	void OnDisable()
	{
		// Registers null, which clears the handler outright rather than only this instance's.
		Application.RegisterLogCallback(null);
	}
	void OnGUI()
	{
		GUILayout.BeginArea(new Rect(0f, Screen.height - 140, Screen.width, 140));
		foreach (string log in queue)
		{
			GUILayout.Label(log);
		}
		GUILayout.EndArea();
	}
	
	void HandleLog(string message, string stackTrace, LogType type)
	{
		queue.Enqueue(Time.time + " - " + message);
		if (queue.Count > 5)
		{
			queue.Dequeue();
		}
	}
}
