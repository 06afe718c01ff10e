/*
 * Parses a tab-separated dialogue table into rows keyed by their first column and steps through
 * them with a cursor that starts at the first key.
 */
using UnityEngine;
using System.Collections.Generic;

public class Dialog {
    private Dictionary<string, List<string>> dialog = new Dictionary<string, List<string>>();
    private string currentKey, previousKey, firstKey;

    public void LoadFromString(string dialogString)
    {
        // The first line is a header and is dropped; a repeated key makes Add throw.
        var lines = new List<string>(dialogString.Split(new char[] {'\r', '\n'}, System.StringSplitOptions.RemoveEmptyEntries));
        lines.RemoveAt(0);

        foreach (var line in lines)
        {
            var dialogLine = line.Split('\t');
            var key = dialogLine[0];  //first element is the key
            var elements = new List<string>(dialogLine);
            elements.RemoveAt(0);
            dialog.Add(key, elements);
        }

        // The start row is whichever key the dictionary enumerates first, and SetCurrentKey falls
        // back to it.
        firstKey = new List<string>(dialog.Keys)[0];

        currentKey = firstKey; 
        previousKey = string.Empty;
    }

    public List<string> GetAllCharacterKeys()
    {
        List<string> names = new List<string>();
        var keys = new List<string>(dialog.Keys);

        foreach (var key in keys)
        {
            // The column after the key holds the character name, and each name is collected once.
            var charname = dialog[key][0];
            if (!names.Contains(charname))
            {
                names.Add(charname);
            }
        }
        return names;
    }

    public string GetCurrentKey()
    {
        return currentKey;
    }

    public string GetCharacter()
    {
        return dialog[currentKey][0];
    }

    public string GetLineKey()
    {
        return dialog[currentKey][1];
    }

    public string GetNextDialogKey()
    {
        return dialog[currentKey][2];
    }

    public bool IsLastDialog()
    {
        // A row counts as last when its fourth column holds any text.
        return dialog[currentKey][3] != string.Empty;
    }

    public string GetAction()
    {
        return dialog[currentKey][4];
    }

    /// <summary>
    /// Returns false on the last row but still moves on; an empty next key returns to the first
    /// row.
    /// </summary>
    public bool Next()
    {
        bool result = !IsLastDialog();
        SetCurrentKey(dialog[currentKey][2]);
        return result;
    }

    public void SetCurrentKey(string newKey)
    {
        if (newKey == string.Empty)
        {
            currentKey = firstKey;
        }
        else
        {
            currentKey = newKey;
        }
    }
}
