/*
 * Holds a skill-title Text and a SkillType string. SetData only stores the string. Instance
 * returns a static instance and creates one with new when none is set.
 */
using UnityEngine;
using UnityEngine.UI;


public class UISkillTitle : MonoBehaviour
{
    private static UISkillTitle _instance = null;
    [Header("Setting")]
    public Text SkillTitle;
    public string SkillType = string.Empty;

    public static UISkillTitle Instance
    {
        get
        {
            if ((object)_instance == null)
            {
                _instance = new UISkillTitle();
            }

            return _instance;
        }
    }

    public void SetData (string _skilltitle)
    {
        SkillType = _skilltitle;
     }
}
