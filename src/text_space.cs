/*
 * Replaces ordinary spaces with non-breaking spaces in a Text, so lines do not break at spaces.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class text_space : MonoBehaviour
{

    private Text text;
    private static readonly string no_breaking_space = "\u00A0";
    private void Awake()
    {
        this.text = this.GetComponent<Text>();
        // The callback also converts text set after Start. The Contains check stops the loop this
        // would otherwise start, because setting text marks the vertices dirty again.
        this.text.RegisterDirtyVerticesCallback(this.onTextChange);
    }
    // Use this for initialization
    void Start()
    {
        if (text.text.Contains(" "))
        {
            text.text = text.text.Replace(" ", no_breaking_space);
        }
    }

    public void onTextChange()
    {
        if (text.text.Contains(" "))
        {
            text.text = text.text.Replace(" ", no_breaking_space);
        }
    }
}
