/*
 * Reads comma-separated text into rows of field strings, from a Resources TextAsset or from a file
 * under the persistent data path. Both routes feed a StringReader to the shared csv parser, which
 * also unloads the asset held in ta.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;
using UnityEngine;


public class CSVReader : MonoBehaviour
{
    TextAsset ta;

    public List<List<string>> readCSV(string fileName)
    {
        ta = Resources.Load(fileName, typeof(TextAsset)) as TextAsset;

        StringReader reader = new StringReader(ta.text);

        List<List<string>> list = csv(reader);

        return list;
    }

    public List<List<string>> readCSVbyCustom(string fileName)
    {
        // fileName is appended with no separator, so it must supply its own leading one.
        string fileCustmName = Application.persistentDataPath + fileName +".csv";

        FileInfo fi = new FileInfo(fileCustmName);

        StreamReader rd = fi.OpenText();
        var str = rd.ReadToEnd();

        StringReader reader = new StringReader(str);

        // The whole file is already in str, so the stream can close before parsing.
        rd.Close();

        List<List<string>> list = csv(reader);

        return list;
    }

    List<List<string>> csv(StringReader reader)
    {
        List<List<string>> csv = new List<List<string>>();

        List<string> lineArray = new List<string>();

        while (reader.Peek() > -1)
        {
            lineArray = new List<string>();

            var str = reader.ReadLine();

            // "a,b" gives two fields, and an empty line gives one empty field.
            var splitData = str.Split(',');

            for(int i = 0;i < splitData.Length; i++)
            {
                lineArray.Add(splitData[i]);
            }

            csv.Add(lineArray);
        }

        reader.Close();

        if (ta != null)
        {
            // Releases the asset loaded by readCSV once its text has been parsed.
            Resources.UnloadAsset(ta);
        }

        return csv;
    }
}
