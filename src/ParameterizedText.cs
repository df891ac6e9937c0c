using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[RequireComponent(typeof(Text))]
public class ParameterizedText : MonoBehaviour
{
    private Text text;
    private string template;
    private Dictionary<string, string> parameters = new Dictionary<string, string>();

    /// <summary>
    /// Fills {name} in the template, which is the text the UI Text holds before the first parameter is set.
    /// </summary>
    public void SetParameter(string name, string value)
    {
        if (text == null)
        {
            text = GetComponent<Text>();
            template = text.text;
        }

        parameters[name] = value;

        string result = template;
        foreach (var parameter in parameters)
        {
            result = result.Replace("{" + parameter.Key + "}", parameter.Value);
        }
        text.text = result;
    }
}
