// Stand-in for the Unity Logs Viewer (Reporter): its in-game log window, which draws nothing here.
using UnityEngine;

public class Reporter : MonoBehaviour
{
    public void OnGUIDraw()
    {
    }
}
