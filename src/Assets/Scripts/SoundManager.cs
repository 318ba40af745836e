// Sound output is a platform service: the stand-in only remembers the last sound asked for.
public class SoundManager : Singleton<SoundManager>
{
    public string lastSound;

    public void PlaySound(string name)
    {
        lastSound = name;
    }
}
