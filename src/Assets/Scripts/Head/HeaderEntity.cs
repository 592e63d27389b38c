/*
 * Links a window header to its editable title field and control window.
 */
using TMPro;
using UnityEngine;

public class HeaderEntity : MonoBehaviour
{
    public TMP_InputField title;
    public ControlWindow controlWindowUi;
}
