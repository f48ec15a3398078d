/*
 * Log takes a message string and returns without acting on it.
 */
using UnityEngine;

public class GDebug
{
	public static void Log(string s)
	{
	}
}
