/*
 * Sends the welcome screen's open and close clips to SoundSceneBegin.instan.PlaySingle, which must
 * already be set when either method runs.
 */
using UnityEngine;

public class SoundWellCome : MonoBehaviour
{

    [SerializeField]
    private AudioClip clipCloseWellCome;
    [SerializeField]
    private AudioClip clipOpenWellCome;

    void SoundCloseWellCome()
    {
        CallSound(clipCloseWellCome);
    }

    void SoundOpenWellCome()
    {
        CallSound(clipOpenWellCome);
    }

    void CallSound(AudioClip clip)
    {
        SoundSceneBegin.instan.PlaySingle(clip);
    }
}
