/*
 * Serializable data shape: a Root holding create_weight integers and unit and merge_str string
 * lists.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GameData
{
    public Root root;

    [System.Serializable]
    public class Root
    {
        public List<int> create_weight ;
        public List<string> unit;
        public List<string> merge_str;
    }
}
