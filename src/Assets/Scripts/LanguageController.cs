/*
 * Lazily created singleton that reads the Language text asset once, on first use, into rows keyed
 * by their first column. Lookups pick column LanguageID value + 1.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 多语言文本, 读取 Resources/Data/Language (每行: id\t中文\t英文)
/// </summary>
public class LanguageController
{
    private static LanguageController _instance;

    private Dictionary<string, string[]> _texts = new Dictionary<string, string[]>();

    public static LanguageController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new LanguageController();
            }
            return _instance;
        }
    }

    private LanguageController()
    {
        TextAsset textAsset = Resources.Load("Data/Language") as TextAsset;
        if (textAsset == null)
        {
            // Without the asset the table stays empty, so every lookup returns the id.
            return;
        }

        foreach (string line in textAsset.text.Split('\n'))
        {
            // TrimEnd handles CRLF line ends. Rows without a tab are skipped, and a repeated id
            // keeps its last row.
            string[] columns = line.TrimEnd('\r').Split('\t');
            if (columns.Length > 1)
            {
                _texts[columns[0]] = columns;
            }
        }
    }

    /// <summary>
    /// 取对应语言的文本, 没有时返回 id 本身
    /// </summary>
    public string GetMutiLanguage(string id, LanguageID lang)
    {
        string[] columns;
        // Language value 0 reads column 1, value 1 reads column 2. A row too short for that column
        // also falls back to the id.
        int column = (int)lang + 1;
        if (_texts.TryGetValue(id, out columns) && column < columns.Length)
        {
            return columns[column];
        }
        return id;
    }
}
