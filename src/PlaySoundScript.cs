/*
 * Plays soundname once, as a 3D sound at the object's local position, when the object starts.
 */
using AssemblyCSharp;
using UnityEngine;

public class PlaySoundScript : MonoBehaviour
{
    public string soundname;

    void Start()
    {
        SoundManager.playSound3D(this.soundname, this.gameObject.transform.localPosition);
    }

    void Update()
    {
    }
}
