/*
 * Keeps two saved leaderboards of JSON results, each sorted by ascending time: one holds every
 * result and one holds a single best entry per player name. LoadRankData must run first, because
 * both arrays start null. AddRank tags each new result with a running index, merges it and calls
 * SortRank. SortRank sorts and caps both lists, saves them, and then runs CheckUserRank on each
 * list. CheckUserRank builds display rows around the newest entry and passes them to the callback
 * set by OnCallbackRankDataChanged, so that callback must be set before any result is added.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameRankManager : Singleton<GameRankManager>
{
    /// <summary>
    /// type is 0 for the all-results list and 1 for the best-per-name list. userRank is the newest
    /// entry's 1-based place, 0 when it is absent and -1 after a failed game. Each row holds rank,
    /// name, time, hit, miss, penalty and hit+miss. bgIndex is 1 only for the split
    /// top-ten-plus-neighbours layout.
    /// </summary>
    public delegate void OnRankDataChange(int type, int userRank, List<string[]> data, int bgIndex);

    private event OnRankDataChange OnRankDataChanged;

    JObject jObject;
    /// <summary>
    /// Every result, in time order after each sort.
    /// </summary>
    JArray jArraySolo;
    /// <summary>
    /// At most one entry per named player, the fastest one, plus every GUEST result.
    /// </summary>
    JArray jArrayTop;

    public void OnCallbackRankDataChanged(OnRankDataChange OnRankDataChanged)
    {
        this.OnRankDataChanged = OnRankDataChanged;
    }

    readonly string strPath = "Output/rank3001";

    /// <summary>
    /// Running counter saved as idx; AddRank hands out its next value as the new entry's unique
    /// index.
    /// </summary>
    int nDatabaseIndex;
    /// <summary>
    /// Index of the latest added entry, which CheckUserRank uses to find the player's row;
    /// ResetRank leaves it unchanged.
    /// </summary>
    int nUserDataIndex;

    /// <summary>
    /// The JSON must hold name and time and must not already contain index, since JObject.Add
    /// throws on a duplicate name. If the name already has a top entry, an equal or faster time
    /// replaces it and a slower one leaves top unchanged. For example, an old 42.5 and a new 40.1
    /// swaps the rows, while a new 45.0 adds nothing to top.
    /// </summary>
    public void AddRank(string json)
    {
        JObject jNewObject = JObject.Parse(json);
        nDatabaseIndex += 1;
        jNewObject.Add("index", nDatabaseIndex);
        nUserDataIndex = nDatabaseIndex;

        jArraySolo.Add(jNewObject);

        bool isInsertUserRank = true;
        // GUEST skips the name match, so each guest run gets its own row in top.
        if (!jNewObject["name"].ToString().Equals("GUEST"))
        {
            for (int i = 0; i < jArrayTop.Count; i++)
            {
                if (jNewObject["name"].ToString().Equals(jArrayTop[i]["name"].ToString()))
                {
                    float fNewTime = (float)jNewObject["time"];
                    float fOldTime = (float)jArrayTop[i]["time"];

                    if (fNewTime <= fOldTime)
                    {
                        jArrayTop.RemoveAt(i);
                        break;
                    }

                    isInsertUserRank = false;
                    break;
                }
            }
        }

        if (isInsertUserRank)
        {
            jArrayTop.Add(jNewObject);
        }

        SortRank();
    }

    /// <summary>
    /// Finds the newest entry's position and builds at most 15 rows. nUserRank stays -1 when the
    /// entry is not in this list, for example when a known name posts a slower time and is left out
    /// of top.
    /// </summary>
    void CheckUserRank(JArray jArray, int type)
    {
        int nMaxCount;
        int nUserRank = -1;
        for (int i = 0; i < jArray.Count; i++)
        {
            if ((int)jArray[i]["index"] == nUserDataIndex)
            {
                nUserRank = i;
                break;
            }
        }

        if (jArray.Count > 15)
        {
            nMaxCount = 15;
        }
        else
        {
            nMaxCount = jArray.Count;
        }

        List<string[]> listRank = new List<string[]>();

        // A failed game shows just the first 15 rows and marks no row as the player's.
        if (PlayerData.FAIL)
        {
            for (int i = 0; i < nMaxCount; i++)
            {
                string[] ds = {
                (i + 1).ToString(),
                jArray[i]["name"].ToString(),
                jArray[i]["time"].ToString(),
                jArray[i]["hit"].ToString(),
                jArray[i]["miss"].ToString(),
                jArray[i]["penalty"].ToString(),
                (int.Parse(jArray[i]["hit"].ToString()) + int.Parse(jArray[i]["miss"].ToString())).ToString()
                };
                listRank.Add(ds);
            }

            OnRankDataChanged(type, -1, listRank, 0);
            return;
        }

        // Players in 14th place or lower get the top ten plus a window around their own row. For
        // example, index 20 among 30 entries gives places 1 to 10, 19 to 21 and 22 to 23.
        if (nUserRank > 12)
        {
            for (int i = 0; i < 10; i++)
            {
                string[] ds =
                {
                    (i + 1).ToString(),
                    jArray[i]["name"].ToString(),
                    jArray[i]["time"].ToString(),
                    jArray[i]["hit"].ToString(),
                    jArray[i]["miss"].ToString(),
                    jArray[i]["penalty"].ToString(),
                    (int.Parse(jArray[i]["hit"].ToString()) + int.Parse(jArray[i]["miss"].ToString())).ToString(),
                };
                listRank.Add(ds);
            }

            for (int i = nUserRank - 2; i < nUserRank + 1; i++)
            {
                string[] ds =
                {
                    (i + 1).ToString(),
                    jArray[i]["name"].ToString(),
                    jArray[i]["time"].ToString(),
                    jArray[i]["hit"].ToString(),
                    jArray[i]["miss"].ToString(),
                    jArray[i]["penalty"].ToString(),
                    (int.Parse(jArray[i]["hit"].ToString()) + int.Parse(jArray[i]["miss"].ToString())).ToString(),
                };
                listRank.Add(ds);
            }

            // max is one more than the number of rows after the player's row: 3 when two rows
            // follow, 2 when one follows and 1 when the player is last.
            int max = 1;
            if (jArray.Count > nUserRank + 2)
            {
                max = 3;
            }
            else if (jArray.Count > nUserRank + 1)
            {
                max = 2;
            }

            try
            {
                for (int i = 1; i < max; i++)
                {
                    int nCount = nUserRank + i;
                    string[] ds =
                    {
                        (nCount + 1).ToString(),
                        jArray[nCount]["name"].ToString(),
                        jArray[nCount]["time"].ToString(),
                        jArray[nCount]["hit"].ToString(),
                        jArray[nCount]["miss"].ToString(),
                        jArray[nCount]["penalty"].ToString(),
                        (int.Parse(jArray[nCount]["hit"].ToString()) + int.Parse(jArray[nCount]["miss"].ToString())).ToString(),
                    };
                    listRank.Add(ds);
                }
            }
            catch (Exception ex)
            {
                print(ex);
                print(nUserRank);
                print(nUserRank + max);
            }

            OnRankDataChanged(type, nUserRank + 1, listRank, 1);
            return;
        }

        // Used when the player is among the first 13 places or is absent, so the player's row
        // falls inside these rows.
        for (int i = 0; i < nMaxCount; i++)
        {
            string[] ds =
                {
                    (i + 1).ToString(),
                    jArray[i]["name"].ToString(),
                    jArray[i]["time"].ToString(),
                    jArray[i]["hit"].ToString(),
                    jArray[i]["miss"].ToString(),
                    jArray[i]["penalty"].ToString(),
                    (int.Parse(jArray[i]["hit"].ToString()) + int.Parse(jArray[i]["miss"].ToString())).ToString(),
                };
            listRank.Add(ds);
        }

        OnRankDataChanged(type, nUserRank + 1, listRank, 0);
    }

    /// <summary>
    /// Returns up to five rows from the front of the all-results list, in the same seven-column
    /// format, or an empty list when there are no results.
    /// </summary>
    public List<string[]> GetTop5()
    {
        List<string[]> listRank = new List<string[]>();

        int top5 = 0;
        if (jArraySolo.Count > 5)
        {
            top5 = 5;
        }
        else if (jArraySolo.Count != 0)
        {
            top5 = jArraySolo.Count;
        }

        for (int i = 0; i < top5; i++)
        {
            string[] ds = {
                (i+1).ToString(),
                jArraySolo[i]["name"].ToString(),
                jArraySolo[i]["time"].ToString(),
                jArraySolo[i]["hit"].ToString(),
                jArraySolo[i]["miss"].ToString(),
                jArraySolo[i]["penalty"].ToString(),
                (int.Parse(jArraySolo[i]["hit"].ToString()) + int.Parse(jArraySolo[i]["miss"].ToString())).ToString(),
            };
            listRank.Add(ds);
        }

        return listRank;
    }

    /// <summary>
    /// Empties both lists and restarts the index counter, then saves; no rank callback is raised.
    /// </summary>
    public void ResetRank()
    {
        jArraySolo.Clear();
        jArrayTop.Clear();
        nDatabaseIndex = 0;
        SaveRankData();
    }

    /// <summary>
    /// Faster times rank higher. Each list is replaced by a new JArray, which is why SaveRankData
    /// writes the fields back into jObject. Only the element at position 10000 is dropped, which
    /// brings a list that is one over the limit after a single add back to 10000.
    /// </summary>
    public void SortRank()
    {
        jArraySolo = new JArray(jArraySolo.OrderBy(obj => (float)obj["time"]));
        if (jArraySolo.Count > 10000)
        {
            jArraySolo.RemoveAt(10000);
        }
        jArrayTop = new JArray(jArrayTop.OrderBy(obj => (float)obj["time"]));
        if (jArrayTop.Count > 10000)
        {
            jArrayTop.RemoveAt(10000);
        }
        SaveRankData();

        CheckUserRank(jArraySolo, 0);
        CheckUserRank(jArrayTop, 1);

    }

    /// <summary>
    /// A missing file, or a read or parse error, starts from an empty root with idx 0; errors are
    /// logged. The fields are then always read back from the root.
    /// </summary>
    public void LoadRankData()
    {
        jObject = null;
        jArraySolo = null;
        jArrayTop = null;

        try
        {
            if (System.IO.File.Exists(GPUtils.PathForDocumentsFile(strPath)))
            {
                jObject = JObject.Parse(GPUtils.Read(GPUtils.PathForDocumentsFile(strPath)));
            }
            else
            {
                jArraySolo = new JArray();
                jArrayTop = new JArray();

                jObject = new JObject
                {
                    { "idx", 0 },
                    { "solo", jArraySolo },
                    { "top", jArrayTop }
                };
            }
        }
        catch (Exception ex)
        {


            jArraySolo = new JArray();
            jArrayTop = new JArray();

            jObject = new JObject
                {
                    { "idx", 0 },
                    { "solo", jArraySolo },
                    { "top", jArrayTop }
                };
            Debug.LogError(ex);
        }



        nDatabaseIndex = (int)jObject["idx"];
        jArraySolo = jObject["solo"] as JArray;
        jArrayTop = jObject["top"] as JArray;
    }

    /// <summary>
    /// Errors are logged and not rethrown, so the in-memory lists stay in use if the write fails.
    /// </summary>
    private void SaveRankData()
    {
        jObject["idx"] = nDatabaseIndex;
        jObject["solo"] = jArraySolo;
        jObject["top"] = jArrayTop;

        try
        {
            GPUtils.CreateDirectory("Output");
            GPUtils.Write(GPUtils.PathForDocumentsFile(strPath), jObject);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
        }
    }
}
