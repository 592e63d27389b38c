using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HeaderEntity : MonoBehaviour
{
    public TMP_InputField title;
    public ControlWindow controlWindowUi;
}
