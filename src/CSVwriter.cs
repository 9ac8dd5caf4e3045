/*
 * Writes rows as comma-joined lines to a .csv file under the persistent data path, then notifies
 * ancestor objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;
using UnityEngine;

public class CSVwriter : MonoBehaviour
{
    public void WriteCSV(List<List<string>> csv,string fileName)
    {
        string fileNameCustom = Application.persistentDataPath + fileName + ".csv";

        // Create makes the file or empties it, so the append-mode writer below starts from
        // nothing.
        FileStream fs = new System.IO.FileStream(fileNameCustom, System.IO.FileMode.Create);
        fs.Close();

        StreamWriter sw = new StreamWriter(fileNameCustom, true);


        try
        {
            for (int i = 0; i < csv.Count; i++)
            {
                var str = string.Empty;
                for (int j = 0; j < csv[i].Count; j++)
                {
                    if(j == 0)
                    {
                        str = str + csv[i][j];
                    }
                    else
                    {
                        // Fields after the first get a leading comma, so ["x","y"] becomes "x,y".
                        str = str + "," + csv[i][j];
                    }
                }


                sw.WriteLine(str);
            }
        }
        catch(Exception e)
        {
            // Errors are logged, not thrown, so the writer is still closed.
            Debug.LogError(e);
        }
       

        if (sw != null)
        {
            sw.Close();

            Debug.Log(Application.persistentDataPath);

            // Passes this object's name; RequireReceiver makes Unity log an error when no ancestor
            // handles MessageGetter.
            SendMessageUpwards("MessageGetter", transform.name, SendMessageOptions.RequireReceiver);
        }
    }
}
