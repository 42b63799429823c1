/*
 * Public one-line methods that each forward to the matching method on the
 * DALVIVAN_PersistentDataManager singleton, so a scene object can grant soft or hard coin,
 * tickets, experience, levels, objects and fragments, complete everything, fill fuel or prepare a
 * new game. The class keeps no state of its own. Amounts pass through unchanged, and that
 * singleton's Instance must already be set when any method runs.
 */
using UnityEngine;


public class DALVIVAN_HaxManager : MonoBehaviour
{
    public void AddSoftCoin(int value)
    {
        DALVIVAN_PersistentDataManager.Instance.AddSoftCoin(value);
    }
    public void AddHardCoin(int value)
    {
        DALVIVAN_PersistentDataManager.Instance.AddHardCoin(value);
    }
    public void AddTickets(int value)
    {
        DALVIVAN_PersistentDataManager.Instance.AddTickets(value);
    }
    public void AddExperience(int value)
    {
        DALVIVAN_PersistentDataManager.Instance.AddExperience(value);
    }
    public void AddLevel()
    {
        DALVIVAN_PersistentDataManager.Instance.AddLevel();
    }
    public void AddObjects()
    {
        DALVIVAN_PersistentDataManager.Instance.AddObjects();
    }
    public void AddFragments()
    {
        DALVIVAN_PersistentDataManager.Instance.AddFragments();
    }
    public void CompleteAll()
    {
        DALVIVAN_PersistentDataManager.Instance.CompleteAll();
    }
    public void FillFuel()
    {
        DALVIVAN_PersistentDataManager.Instance.FillFuel();
    }
    public void PreparenewGame()
    {
        DALVIVAN_PersistentDataManager.Instance.PrepareNewGame();
    }
}
