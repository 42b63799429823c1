/*
 * Root container for all editor-authored game data: global variables, a starting player, character
 * classes, characters, objects, fragments, chapters, habilities and achievements, each list
 * starting empty. The lookup helpers scan the matching list in order and compare names by exact
 * string equality.
 */
using UnityEngine;

using System.Collections.Generic;

[System.Serializable]
public class DALVIVANEditorData {

    public GlobalVariables GlobalVariablesCollection;

    public PlayerData Player;

    public List<CharacterClass> CharacterClasses;
    public List<Character> Characters;

    public List<ObjectData> Objects;
    public List<FragmentData> Fragments;

    public List<Chapter> Chapters;

    public List<Hability> Habilities;
    public List<AchievementData> Achievements;

    public DALVIVANEditorData() {
        GlobalVariablesCollection = new GlobalVariables();

        Player = new PlayerData("Sample Player Name", 1, 10, 0, 0, 0, 0);

        CharacterClasses = new List<CharacterClass>();
        Characters = new List<Character>();

        Objects = new List<ObjectData>();
        Fragments = new List<FragmentData>();

        Chapters = new List<Chapter>();

        Habilities = new List<Hability>();
        Achievements = new List<AchievementData>();
    }

    /// <summary>
    /// Returns the first character whose name matches exactly, with case counting, or null when
    /// none matches.
    /// </summary>
    public Character GetCharacterByName(string name) {
        foreach (Character chara in Characters)
        {
            if (chara.Name == name) return chara;
        }

        return null;
    }

    public FragmentData GetFragmentByName(string name) {
        foreach (FragmentData fragment in Fragments)
        {
            if (fragment.Name == name) return fragment;
        }

        return null;
    }

    public ObjectData GetObjectByName(string name) {
        foreach (ObjectData obj in Objects)
        {
            if (obj.Name == name) return obj;
        }

        return null;
    }
    /// <summary>
    /// The results follow the order of keys. A repeated key adds its matches again, every object
    /// sharing a name is added, and keys with no match are skipped, so the output can be shorter or
    /// longer than keys.
    /// </summary>
    public List<ObjectData> GetObjectsByStrings (List<string> keys) {
        List<ObjectData> matches = new List<ObjectData>();
        foreach (string s in keys) {
            foreach (ObjectData obj in Objects) {
                if (obj.Name == s) matches.Add(obj);
            }
        }

        return matches;
    }
}
