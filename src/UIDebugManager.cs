/*
 * Sends each message to the Unity console and a log file, and shows the latest 30 in a text field
 * on an object hidden at start.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIDebugManager : MonoSingleton<UIDebugManager> {

	public GameObject objLog;
	public Button buttonLog;
	public Text textLog;

	int count;
	System.Collections.Generic.Queue<string> queueLog = new System.Collections.Generic.Queue<string>();

	void Start() {
		gameObject.SetActive(false);		
	}

	public void Log(string s) {
		Debug.Log (s);
		MonoSingleton<GLogFile>.i.Log (s);
		queueLog.Enqueue(s);

		// Enqueueing a 31st message drops the oldest.
		if (queueLog.Count > 30) {
			queueLog.Dequeue();
		}

		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		foreach (string value in queueLog) {
			if (sb.Length > 0) {
				sb.Append('\n');
			}

			sb.Append(++count);
			sb.Append(" : ");
			sb.Append(value);
		}

		// Without a text field, messages are still logged and queued.
		if(textLog != null) {
			textLog.text = sb.ToString();
		}
	}

}
