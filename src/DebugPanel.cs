/*
 * Hides its own game object when the scene starts.
 */
using UnityEngine;

public class DebugPanel : MonoBehaviour
{
    public DebugPanel()
    {
    }

    private void Start()
    {
        NGUITools.SetActive(base.transform.gameObject, false);
    }

    private void Update()
    {
    }
}
