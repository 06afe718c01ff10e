/*
 * Parses a tab-separated translation table into rows keyed by the first column, skipping the
 * header line, with each later column holding one language indexed from zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class Localization {
    private Dictionary<string, List<string>> localization = new Dictionary<string, List<string>>();
    private List<string> keyList;
    private int currentLine;

    public void LoadFromString(string localizationString)
    {
        var lines = new List<string>(localizationString.Split(new char[] {'\r', '\n'}, System.StringSplitOptions.RemoveEmptyEntries));
        lines.RemoveAt(0);

        foreach (var line in lines)
        {
            var localizationLine = line.Split('\t');
            var key = localizationLine[0];  //first element is the key
            var elements = new List<string>(localizationLine);
            elements.RemoveAt(0);
            localization.Add(key, elements);
        }

        keyList = new List<string>(localization.Keys);
        currentLine = 0;
    }

    public string GetLine(string key, int language)
    {
        return localization[key][language];
    }

    public string GetNextLine(int language)
    {
        // Reads rows in the key order seen at load; once currentLine is past the last row, the
        // index throws.
        string line = localization[keyList[currentLine]][language];
        currentLine++;
        return line;
    }
}
