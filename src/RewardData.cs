/*
 * Serializable set of reward amounts and object strings, editable in the Unity inspector.
 */
using UnityEngine;

[System.Serializable]
public class RewardData{

	public int PlayerExperience;
	public int SoftCoin;
	public int HardCoin;
	public int Energy;
    public int Tickets;
    public int FragmentsID;
    public int nFragments;
    public string[] Objects;
    public int CharacterExperience;



}
