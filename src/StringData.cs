/*
 * Returns display text by number through an instance found in the scene on first access. SetText
 * maps 1000 to a touch prompt and returns an empty string for any other number.
 */
using UnityEngine;

public class StringData : MonoBehaviour {

    private static StringData _Instance;

    public static StringData Instance {
        get {
            if(_Instance == null) {
                _Instance = FindObjectOfType( typeof(StringData) ) as StringData;
            }
            return _Instance;
        }
    }

    public string SetText(int textNum) {
        string str = string.Empty;
        switch(textNum) {
            case 1000: {
                    str = "터치해 주세요..";
                }
            break;
        }
        return str;
    }
}
