/*
 * Lazily creates one shared instance; its login call locks the screen to portrait and lets the app
 * keep running in the background.
 */
using UnityEngine;

public class AnalyticsManager
{
    protected static AnalyticsManager m_Instance = null;
	public static AnalyticsManager i{
		get{
			if (m_Instance == null){
				m_Instance = new AnalyticsManager ();
			}
			return m_Instance;
		}
	}
    public void AnalyticsLogin()
    {
        Screen.orientation = ScreenOrientation.Portrait;
        Application.runInBackground = true;
    }
}
