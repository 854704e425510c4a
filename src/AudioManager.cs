using UnityEngine;

/// <summary>
/// 音效管理: plays each sound once from Resources/Sound.
/// </summary>
public class AudioManager : SingletonMonoBehaviour<AudioManager>
{
    private AudioSource audioSource;

    protected override void Awake()
    {
        base.Awake();
        audioSource = gameObject.AddComponent<AudioSource>();
    }

    public void PlaySound(SoundName soundName)
    {
        audioSource.PlayOneShot(Resources.Load<AudioClip>("Sound/" + soundName));
    }
}
