/*
 * Holds inspector references to a button, its OmniButton and its label text.
 */
using Minerel.GUI;
using UnityEngine;
using UnityEngine.UI;

public class FilteringButton: MonoBehaviour
{
    [SerializeField]
    public OmniButton OmniButton;

    [SerializeField]
    public Button Button;

    [SerializeField]
    public Text Text;
}
