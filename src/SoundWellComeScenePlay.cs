/*
 * Plays the open or close clip as a one-shot through SoundManager.instan.PlaySingle when the
 * matching method is called.
 */
using UnityEngine;

public class SoundWellComeScenePlay : MonoBehaviour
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
        SoundManager.instan.PlaySingle(clip);
    }
}
