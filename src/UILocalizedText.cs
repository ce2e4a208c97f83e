/*
 * Sets its own Text to a localized table string; the Text is fetched in Start, so calls must come
 * after Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILocalizedText : Singleton<UILocalizedText>
{
    public Text _currlangtext;
    
	void Start ()
    {
        _currlangtext = GetComponent<Text>();
    }

    public void SetLocalizedText(GlobalDefines.LANGUAGE language, int id)
    {
        _currlangtext.text = TableLanguage.Instance.GetLocalizedString(language, id);
    }
}
