/*
 * Holds the active workspace and maps closed windows' keys to their titles; saving under an
 * existing key overwrites the earlier title.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorkspaceController : MonoBehaviour
{
    public GameObject currentWorkspace;

    // titles of closed windows, by "{windowType} {id + 1}"
    public Dictionary<string, string> savedTitles = new Dictionary<string, string>();

    public void SaveTitle(string name, WindowEntity windowEntity)
    {
        savedTitles[name] = windowEntity.headerEntity.title.text;
    }
}
