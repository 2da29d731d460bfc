using UnityEngine;

/// <summary>
/// Showroom colour picker: paints the receiver's body with a palette colour and saves it for the
/// current showroom car, where the showroom and the race read it back.
/// </summary>
public class ColorPicker : MonoBehaviour
{
    public static ColorPicker instance;
    public GameObject receiver;
    public Color[] Colors;

    void Awake()
    {
        instance = this;
    }

    public void SelectColor(int i)
    {
        receiver.GetComponent<Renderer>().material.SetColor("Color_383CF04C", Colors[i]);
        PlayerPrefsX.SetColor("color" + CarSelectionSceneHandler.instance.ShowRoomCarIndex, Colors[i]);
        PlayerPrefs.SetInt("CarCheckColor" + CarSelectionSceneHandler.instance.ShowRoomCarIndex, 1);
    }
}
