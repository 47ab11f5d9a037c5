/*
 * Before a movie, if the saved effect-sound volume is zero, sets the device volume to 0 and keeps
 * the value DeviceVolume.Set returned. After the movie, it sets that value back unless it is still
 * -1.
 */
using UnityEngine;

public class BISCMoviePlay : MonoBehaviour
{
    private int m_iCurrentDeviceVolume = -1;

    void MsgPostPlayMovie()
    {
        Debug.Log("BISCMoviePlay.MsgPostPlayMovie()");
        GameSaveData.LocalData data = new GameSaveData.LocalData();
        data.LoadFromPrefs();

        if (data.EFFECT_SOUND == 0f)
            m_iCurrentDeviceVolume = DeviceVolume.Set(0);
    }

    void MsgAfterPlayMovie()
    {
        Debug.Log("BISCMoviePlay.MsgAfterPlayMovie()");
        if(m_iCurrentDeviceVolume >= 0)
            DeviceVolume.Set(m_iCurrentDeviceVolume);
    }
}
