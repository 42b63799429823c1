/*
 * Serializable editor data for character classes, the relations between them and fragments. Each
 * CharacterClass keeps a list of ClassRelation entries built from the editor data's
 * CharacterClasses list. UpdateRelations appends one neutral entry per listed class.
 * CompleteNewClass adds only the classes past the current relation count, so it depends on the
 * relations following the same order as that list. RemoveRelation deletes the first relation that
 * names a given class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class CharacterClass
{
    public string Name;
    public Sprite Icon;
    public Sprite Badge;
    public List<ClassRelation> Relations;


    public CharacterClass(string name, DALVIVANEditorData data)
    {
        Name = name;
        // The list must exist before UpdateRelations runs, because that method only appends to it.
        Relations = new List<ClassRelation>();
        UpdateRelations(data);
    }

    public CharacterClass(CharacterClass other)
    {
        Name = other.Name;
        Icon = other.Icon;
        Badge = other.Badge;
        // ToList gives the copy its own list, but the ClassRelation objects inside are shared with
        // the source, so editing one relation changes both; Icon and Badge also point to the same
        // sprites.
        Relations = other.Relations.ToList();
    }

    public void UpdateRelations(DALVIVANEditorData data)
    {
        // Appends without clearing, so each call adds one NEUTRAL entry with multiplier 0 for
        // every listed class, on top of any already present.
        foreach (CharacterClass cc in data.CharacterClasses)
        {
            Relations.Add(new ClassRelation(cc.Name, ClassRelation.TypeOfRelation.NEUTRAL, 0));
        }
    }

    public void CompleteNewClass(DALVIVANEditorData data)
    {
        // Example: with 3 relations and 5 classes, entries are added for the classes at indices 3
        // and 4; if Relations already has as many entries as there are classes, nothing is added.
        for (int i = Relations.Count; i < data.CharacterClasses.Count; i++)
        {
            Relations.Add(new ClassRelation(data.CharacterClasses[i].Name, ClassRelation.TypeOfRelation.NEUTRAL, 0));
        }
    }

    public void RemoveRelation(string name)
    {
        foreach (ClassRelation rel in Relations)
        {
            if (rel.relatedClass == name)
            {
                // The break right after Remove keeps the foreach valid, since continuing to
                // enumerate a modified List throws; only the first match is removed, and a name
                // with no match leaves the list unchanged.
                Relations.Remove(rel);
                break;
            }
        }
    }
}

[Serializable]
public class ClassRelation
{
    public enum TypeOfRelation
    {
        NEUTRAL,
        WEAK,
        STRONG
    }

    public string relatedClass;
    public TypeOfRelation ActualRelation;
    public int Multiplier;


    public ClassRelation(string characterClass = "Sample Related Class",
                         TypeOfRelation relation = TypeOfRelation.NEUTRAL, int multiplier = 0)
    {
        relatedClass = characterClass;
        ActualRelation = relation;
        Multiplier = multiplier;
    }
}


[Serializable]
public class FragmentData
{
    public int ID;
    public string Name;
    public Sprite Icon;
    public RarityFragment Rarity;

    public enum RarityFragment
    {
        T1,
        T2,
        T3
    }

    public FragmentData(int ID = 0, string Name = "Sample Name")
    {
        this.ID = ID;
        this.Name = Name;
    }
}
