/*
 * Static background-music controller that keeps one looping castle source and one non-looping
 * battle source. The stored level is the user volume times 0.6. update, called with the elapsed
 * delta, drives a linear fade-out, a short near-silent hold, a two-second ramp back up, and
 * starting sources once their clips are ready. When a battle track has ended it picks a new random
 * one. Only the constructor fills the random track list, so it must run before
 * playRandomBattleMusic.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace AssemblyCSharp
{
	public class MusicManager
	{
		/**
		 * Класс загружающий музыку через www из сети и удаляющий её при выгрузке музыки
		 * и возможно приостановливающий музыку при отключении приложения
		 **/
						
		private const float volumeMult = 0.6f;
		/// <summary>
		/// Once set, this flag is never cleared in this class, so "orcs_fight" is forced at most
		/// once.
		/// </summary>
		private static bool orcs_music_end = false;
		
		private static WWW _www_battle;
		private static WWW _www_castle;
		private static WWW _www;
		
		// для постепенной остановки музыки
		private static bool _fading;
		private static int _fadeTime;
		private static int _time;
		
		// для случайной смены музыки в бою, чтобы была даже для очень большого боя, обычно боя недостаточно обновления музыки не было
		private static bool _go_new_music = false;
		/// <summary>
		/// Only ever reset by playRandomBattleMusic.
		/// </summary>
		private static float _oldtime = 0;
		
		// для воспроизведения проигрывания музыки на некоторое врем тихо, с последующим её увеличением для остановки шуршания при изменении музыки
		private static bool _isMinimalVolume;
		private static bool _startMaximizeVolume;
		private static float _preMinimizedVolume;
		private static int _minimalVolumeTime;
		private static int _maximizeVolumeTime;
		
		private static bool _isOn;
		private static AudioSource _castle_music;
		private static AudioSource _battle_music;
		private static List<string> _musics;
		
		private static bool _inCastle;
		private static bool _paused;
		
		private static float _old_volume;
		private static float _volume;
		
		public MusicManager()
		{
			// This runs while _isOn is still false, so the setter calls musicOn and stores 0.55 ×
			// 0.6 = 0.33. The constructor then sets _isOn back to false, so the next positive
			// volume assignment runs musicOn again.
			volume = 0.55f;
			_old_volume = 0.55f;
			_paused = false;
			_inCastle = false;
			_isOn = false;
			_isMinimalVolume = false;
			_musics = new List<string>();
			_musics.Add("drum_heroes");
			_musics.Add("last_castle3");
			_musics.Add("drum_heroes_2");
			_musics.Add("front_line");
		}
		
		public static float volume{
			get {
				// The getter undoes the 0.6 scaling, so callers always see user-level values.
				return _volume / volumeMult;
			}
			set { 
				if(value > 0) {
					if(!_isOn) {
						// Turning on from a positive value first primes _old_volume, so musicOn
						// restores this level and not a stale one.
						_volume = value * volumeMult;
						_old_volume = _volume;
						musicOn();
					}
				}
				else {
					musicOff();
				}
				
				// After on/off handling the level is always overwritten, so assigning 0 leaves
				// _volume at 0.
				_volume = value * volumeMult;
				
				// Only sources that are playing get the new level now; others get _volume when
				// update or play starts them.
				if(_castle_music != null && _castle_music.isPlaying) {
					_castle_music.volume = _volume;
				}
				
				if(_battle_music != null && _battle_music.isPlaying) {
					_battle_music.volume = _volume;
				}
			}
		}
		
		
		public static void playCastleMusic(string music_name)
		{
			_inCastle = true;
			
			if(_battle_music != null)
				_battle_music.Stop();
			
			if(_castle_music != null) {
				
				// Asking again for the current castle track keeps the existing source instead of
				// reloading. If paused, Pause is called again.
				if(_castle_music.clip.name == music_name) {
					if(_paused)
						_castle_music.Pause();
					return;
				}
				
				_castle_music.Stop();
				Mainn.shared.removeGameObject(_castle_music.gameObject);
			}
			
			_castle_music = SoundManager.getNewSound("music/" + music_name);
			// Renaming the clip after the requested track lets the comparison above match on later
			// calls.
			_castle_music.clip.name = music_name;
			_castle_music.Play();
			_castle_music.loop = true;
			_castle_music.volume = _volume;
			
		}
		
		private static string _cur_random_name = "drum_heroes128";
		
		public static void playBattleMusic(string music_name)
		{
			_inCastle = false;
			
			if(_castle_music != null)
				_castle_music.Stop();
			
			// если пустой вызов и уже идет бой значит вызывали пустое запоминание для игрока который уже в бою
			if(music_name == string.Empty) {
				if(_battle_music != null) {
					
					if(!_battle_music.isPlaying) { 
						_battle_music.Play();
						_battle_music.volume = _volume;						
					}
					
				if(_paused) {
						_battle_music.Pause();
						_battle_music.volume = _volume;
					}
					
					return;
				} else { // ставим новую произвольную если её нет
				   playRandomBattleMusic();	
				   return;
				}
				
			}
			
			// The old battle source is stopped and its GameObject removed before a new one is
			// created.
			if(_battle_music != null) {
				_battle_music.clip = null;
				_battle_music.Stop();
				Mainn.shared.removeGameObject(_battle_music.gameObject);
			}
			 
			_battle_music = SoundManager.getNewSound("music/" + music_name);
			_battle_music.clip.name = music_name;
			// The battle source is created without playing and without looping. update starts it
			// when the clip is ready and uses the non-looping end to rotate tracks.
			_battle_music.loop = false;
			_go_new_music = false;
		}
		
		
		public static void playRandomBattleMusic()
		{
			_oldtime = 0;
			
			int k = UnityEngine.Random.Range(0, _musics.Count);
			string m = _musics[k];
			
			
			bool not_orcs = !orcs_music_end;
			bool boss = Battle.shared.bossIsHere;
			bool winLevel = GameDataCeeper.currentLevel == GameDataCeeper.WIN_LEVEL; 
			bool boss_date = boss || winLevel;
			
			// "orcs_fight" replaces the random pick the first time a boss is present or the win
			// level is reached.
			if(not_orcs && boss_date)
			{
				m = "orcs_fight";
				orcs_music_end = true;
			}
			
			
			// A pick is retried recursively when it equals the current name or appears inside it.
			// For example, the initial "drum_heroes128" contains "drum_heroes", so that track is
			// rejected first, and the same happens after "drum_heroes_2".
			if(_cur_random_name == m || _cur_random_name.IndexOf(m) > -1)
				playRandomBattleMusic();
			else {
				playBattleMusic(m);
				_cur_random_name = m;
			}
		}
		
		
		/**
		 * Загружает музыку из сети
		 **/
		public static AudioSource playWWWMusic(string music_name)
		{

			// Each context has its own download slot, and the previous download in that slot is
			// disposed before a new one starts.
			if(_inCastle) {
				_www = _www_castle;
			} else {
				_www = _www_battle;
			}
			
			if(_www != null) {
				_www.Dispose();
			}
			
			_www = new WWW("https://music-host.example/" + Config.server + "/music/" + music_name + ".ogg");
			AudioSource sound = SoundManager.getNewSound("Click");
			sound.Stop();
			
			// The returned source is stopped and holds a streamed, non-3D OGG clip, with pan and
			// spatial blend zeroed so it plays as flat 2D.
			sound.clip = _www.GetAudioClip(false, true, AudioType.OGGVORBIS);
			sound.panStereo = 0;
            sound.spatialBlend = 0;
			
			if(_inCastle) {
				_www_castle = _www;
			} else {
				_www_battle = _www;
			}
			
			return sound;
		}
		
		public static void minimizeVolumeOnTime(float minimizedVolume, int time)
		{
			// The duck happens only if some source is currently audible. It saves the user-level
			// volume for the ramp back and allows 2000 for that ramp.
			if( (_castle_music != null && _castle_music.volume > 0)
				|| (_battle_music != null && _battle_music.volume > 0)) {
				_isMinimalVolume = true;
				_startMaximizeVolume = false;
				_preMinimizedVolume = volume;
				_minimalVolumeTime = time;
				volume = minimizedVolume;
				_maximizeVolumeTime = 2000;
			}
		}
		
		/// <summary>
		/// Sets up a linear fade over the given time. The starting volume is saved so it can be
		/// restored and used as the step base.
		/// </summary>
		public static void fadingOnTime(int time)
		{
			_fadeTime = time;
			_time = time;
			_fading = true;
			
			_preMinimizedVolume = volume;
			_maximizeVolumeTime = 2000;
		}
		
		public static void update(int delta)
		{
			if(_fading) {
				if(_time > 0) {
					_time -= delta;
					
					// уменьшаем громкость до нуля по линейному закону
					if(volume > 0) {
						// Integer division gives the number of remaining steps, e.g. 1000 / 20 =
						// 50, so each tick removes a fiftieth of the start volume. When delta
						// exceeds the fade time, share is 0 and nothing is subtracted.
						float share = _fadeTime / delta;
						
						if(share > 0)
							volume -= _preMinimizedVolume / share;
					}
				} else {
					_fading = false;
					// After the fade, the original level is restored and at once ducked to 0.001
					// for 1000, followed by the two-second ramp.
					volume = _preMinimizedVolume;
					minimizeVolumeOnTime(0.001f, 1000);
				}
			}
			
			
			if(_isMinimalVolume) {
				_minimalVolumeTime -= delta;
				if(_minimalVolumeTime <= 0) {
					_isMinimalVolume = false;
					_startMaximizeVolume = true;
				}
			}
			
			if(_startMaximizeVolume) {
				if(isOn) {
					_maximizeVolumeTime -= delta;
					// Steps grow as the remaining time shrinks. At 2000 with delta 20, the first
					// tick leaves 1980, share 99, and adds pre/99. The result is clamped at the
					// saved level.
					float share = _maximizeVolumeTime / delta;
					if(share > 0)
						volume += _preMinimizedVolume / share;
					if(volume > _preMinimizedVolume) {
						volume = _preMinimizedVolume;
						_startMaximizeVolume = false;
					}
					
					if(_maximizeVolumeTime <= 0) {
						volume = _preMinimizedVolume;
						_startMaximizeVolume = false; 
					}
				} else {
					// If music was switched off meanwhile, the ramp is cancelled and the level is
					// kept at zero.
					volume = 0; 
					_startMaximizeVolume = false; 
				}
			}
			
			if(_inCastle) {
				// A castle source that is set but not playing and not paused is started once its
				// clip is ready. This covers both fresh sources and stopped ones.
				if(_castle_music != null &&  !_paused
					&& !_castle_music.isPlaying
					&& _castle_music.clip.isReadyToPlay) {
					_castle_music.Play();
					_castle_music.volume = _volume;
				}
			} else if(_battle_music != null && !_paused
					  && _battle_music.clip.isReadyToPlay
					  && !_battle_music.isPlaying) {
				
				// A time of 0 marks a source that is not started or has finished. The first time
				// it only sets _go_new_music and plays. The next time it sees 0, a new random
				// track is chosen.
				if(_battle_music.time == 0) { // если доиграло финишим
					
					if(_go_new_music) {// и запускаем новую произвольную для разнообразия
						_go_new_music = false;
						playRandomBattleMusic();
						return;
					} else
					   _go_new_music = true;
				}
				
				_battle_music.Play();
				_battle_music.volume = _volume;
			}
		}
		
		public static void pause()
		{
			// The _paused guard makes pause and unpause safe to call repeatedly.
			if(_paused)
				return;
			
			_paused = true;
			
			if(_castle_music != null)
				_castle_music.Pause();
			
			if(_battle_music != null)
				_battle_music.Pause();
		}
		
		public static void unpause()
		{
			if(!_paused)
				return;
			
			_paused = false;
			
			if(_castle_music != null)
				_castle_music.UnPause();
			
			if(_battle_music != null)
				_battle_music.UnPause();
		}
		
		public static void musicOff()
		{
			if(!_isOn)
				return;
			
			_isOn = false;
			// The current scaled level is kept so musicOn can restore it. Both sources are muted
			// whether or not they are playing.
			_old_volume = _volume;
			_volume = 0;
			
			if(_castle_music != null)
				_castle_music.volume = _volume;
			
			if(_battle_music != null)
				_battle_music.volume = _volume;
		}
		
		public static void musicOn()
		{
			if(_isOn)
				return;
			
			_isOn = true;
			// Brings back the level musicOff kept; the volume setter replaces it right after by
			// value * 0.6.
			_volume = _old_volume;
			
			if(_castle_music != null)
				_castle_music.volume = _volume;
			
			if(_battle_music != null) {
				_battle_music.volume = _volume;
			}
		}
		
		public static bool isOn {
			  get {
				   return _isOn;
			  }
		}
	}
}
