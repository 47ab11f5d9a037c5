/*
 * Returns the global UserData.GameData as this owner's game data.
 */
using UnityEngine;

public class BattlePlayerOwner : object
{
    public virtual UserData.DriveData lpGameData { get { return UserData.GameData; } }
}
