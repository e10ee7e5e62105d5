/*
 * A static sound-effect registry. playSound and playSound3D load a clip from Resources under
 * sounds/, attach it to an instantiated asource object, play it at the current volume and track it
 * in a list. update sweeps finished sources into the cache about once a second. on and off mute by
 * saving the volume and restoring it, and the volume setter routes zero or negative values to off.
 * The constructor must run first, since it creates the list that the static methods use.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace AssemblyCSharp
{
    public class SoundManager
    {
        static float _old_volume;
        static float _volume;
        static bool _isOn;
        
        static int _time;
        
        static List<AudioSource> _sounds;
        
        public SoundManager()
        {
           _sounds = new List<AudioSource>();
			_isOn = true;
			volume = 0.5f;
			_old_volume = 0.5f;
        }
        public static void update(int delta)
        {
            _time += delta;
           
            // delta accumulates, and the sweep runs only once the total passes 1000, which also
            // resets the counter; with 16 ms frames that is every 63rd frame.
            if (_time > 1000)
                _time = 0;
            else return;
           
            for (int i = 0; i < _sounds.Count; i++)
                if (!_sounds[i].isPlaying)
                    removeSound(_sounds[i]);
        }
        public static AudioSource getNewSound(string sname)
        {


            // Returns null when no clip exists under that name, and the callers then return null
            // too.
            AudioClip sound = Resources.Load("sounds/" + sname, typeof(AudioClip)) as AudioClip;
            if (sound == null)
                return null;
            GameObject soundObject = Mainn.shared.addGameObject("models/" + "asource");
            soundObject.name = "models/" + "asource";
            AudioSource _sureSound = soundObject.GetComponent(typeof(AudioSource)) as AudioSource;
            _sureSound.clip = sound;
            // The clip is named after the requested sound so that stopSound can match it.
            _sureSound.clip.name=sname;
            _sureSound.spatialBlend = 0;
            return _sureSound;
        }
        public static AudioSource playSound3D(string sname, Vector3 pos)
        {
            if (sname == string.Empty)
                return null;
            // Effects are skipped when muted or at zero volume, whereas playJingle checks only the
            // on flag and always plays at 0.5.
            if ((volume <= 0)||(!_isOn))
                return null;
            AudioSource _sureSound = getNewSound(sname);
            if (_sureSound == null)
                return null;

            _sureSound.gameObject.transform.localPosition = pos;
            _sureSound.Play();
            _sureSound.volume = _volume;
            addSound(_sureSound);

            return _sureSound;

        }
        public static AudioSource playSound(string sname)
        {
            if (sname == string.Empty)
                return null;
            if ((volume <= 0) || (!_isOn))
                return null;
            AudioSource _sureSound = getNewSound(sname);
            if (_sureSound == null)
                return null;

           
            _sureSound.Play();
            _sureSound.volume = _volume;
            addSound(_sureSound);

            return _sureSound;

        }
        public static void stopSound(string sname)
        {
            // Walks backwards so that removing an entry does not skip the one after it.
            for (int i = _sounds.Count - 1; i >= 0; i--)
            {
                AudioSource sound = _sounds[i];
                if (sound.clip.name.Equals(sname))
                {
                    sound.Stop();
                    removeSound(sound);
                }
            }
        }
        public static AudioSource playJingle(string sname)
        {
            if (sname == string.Empty)
                return null;
            if (!_isOn)
                return null;
            AudioSource _sureSound = getNewSound(sname);
            if (_sureSound == null)
                return null;
            Vector3 pos = _sureSound.gameObject.transform.localPosition;

            _sureSound.panStereo = 0;
            _sureSound.Play();
            _sureSound.volume = 0.5f;
            addSound(_sureSound);

            return _sureSound;

        }
        
        public static void addSound(AudioSource sound)
        {
            _sounds.Add(sound);
        }
        public static void removeSound(AudioSource sound)
        {
            // Returns the object to Mainn's cache before dropping it from the list.
            Mainn.shared.AddToCache(sound.gameObject);
            _sounds.Remove(sound);
        }


        public static void on()
        {
            if (_isOn)
                return;;
            _isOn = true;
            _volume = _old_volume;
            for (int i = 0; i<_sounds.Count;i++)
            {
                if (_sounds[i].isPlaying)
                    _sounds[i].volume = _volume;
            }
        }
        public static float volume
        {
            get
            {
                return _volume;
            }
            set
            {
				// A positive value while muted saves it and turns sound on; while on, the new
				// value is just stored. Zero or less calls off, which saves the old volume, and
				// then _volume is set to the new value anyway.
				if (value > 0) {
					if (!_isOn) {
						_volume = value;
						_old_volume = _volume;
						on ();
					}

				} else {
					off ();
				}
                _volume = value;
            }
        }
        public static void off()
        {
            
            if (!_isOn)
                return; ;
            _isOn = false;
            // Keeps the volume so that on can restore it, then silences every source still
            // playing.
            _old_volume = _volume;
            _volume =0;
            for (int i = 0; i < _sounds.Count; i++)
            {
                if (_sounds[i].isPlaying)
                    _sounds[i].volume = _volume;
            }
        }

       
    }
}
