/*
 * Singleton component with no members of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class PushwooshManager : MonoSingleton<PushwooshManager>
{

}
