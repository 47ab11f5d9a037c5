/*
 * Scene singleton, found lazily by scene search, that holds player and enemy object references for
 * other code; enabling it does nothing.
 */
using UnityEngine;

public class SpecialTvScene : MonoBehaviour
{
    private static SpecialTvScene _Instance;

    public static SpecialTvScene Instance
    {
        get
        {
            if (_Instance == null)
                _Instance = FindObjectOfType(typeof(SpecialTvScene)) as SpecialTvScene;

            return _Instance;
        }
    }

    public GameObject PlayerObject;
    public GameObject EnemyObject;

    void OnEnable()
    {
    }
}
