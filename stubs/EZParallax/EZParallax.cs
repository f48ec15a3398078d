// Stand-in for the EZ Parallax asset: the component that scrolls background layers after the player object as the
// camera moves. Nothing is drawn here, so it only holds the two objects the game assigns.
using UnityEngine;

public class EZParallax : MonoBehaviour
{
    public GameObject m_playerObj;
    public GameObject m_mainCamera;
}
