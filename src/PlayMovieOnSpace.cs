/*
 * Plays a fullscreen movie on black each time the object is enabled; any input cancels it.
 */
using UnityEngine;

public class PlayMovieOnSpace : MonoBehaviour
{
    void Start()
    {
     
    }

    private void OnEnable()
    {
        Handheld.PlayFullScreenMovie("Logo/Logo Edit_0811_2.mov", Color.black, FullScreenMovieControlMode.CancelOnInput);
    }
    // Update is called once per frame
    void Update()
    {

    }
}
