/*
 * Plays music and sound effects, each as its own GameObject with an AudioSource, wrapped in an
 * AudioSourceExtension that AudioMgr keeps in one list. A sound starts from a media id, resolved
 * through the media table that AudioMgr loads in Awake, or from a Resources path. Starting music
 * flags any earlier music entries to stop. Stopping only sets WillStop. Each frame, Update pushes
 * the current music or effect volume into every entry, then destroys and removes any entry that
 * reports it is not playing. Id-based sounds reach the path table through the static instance, so
 * AudioMgr's Awake must have run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DataDefine;

namespace AppAudio
{
	using Object = UnityEngine.Object;

	/// <summary>
	/// One sound and the GameObject that owns its AudioSource; destroy() releases both together.
	/// </summary>
	public class AudioSourceExtension
	{
		public int AudioId;
		/// <summary>
		/// Compared against AUDIO_TYPE.MUSIC and AUDIO_TYPE.EFFECT. Any other value gets no
		/// AudioSource, so the entry reports not playing and Update removes it.
		/// </summary>
		public int AudioTyoe;
		/// <summary>
		/// Once set, isPlaying returns false, so the next AudioMgr.Update destroys this entry; the
		/// AudioSource is not stopped here.
		/// </summary>
		public bool WillStop;

		public AudioSource _audioSouce;
		private  GameObject _gameObj;

		public AudioSourceExtension(int audioType, int audioId)
		{
			AudioId = audioId;
			AudioTyoe = audioType;
			createAudioSource();
		}
       /// <summary>
       /// AudioId stays 0 on this path, so stopAudioById(0) also matches every entry created from a
       /// path.
       /// </summary>
       public AudioSourceExtension(int audioType, string path)
        {
            AudioTyoe = audioType;
            createAudioSourceByPath(path);
        }

		~AudioSourceExtension()
		{
		}

		private void createAudioSource()
		{
            // Media paths are taken relative to an "Audio/" Resources folder. An unknown id yields
            // string.Empty, leaving just "Audio/", which has no dot and falls into the error
            // branch below.
            string path = "Audio/" + AudioMgr.getInstance().getAudioPathById(AudioId);
            int dotIndex = path.LastIndexOf('.');
            // Resources.Load wants no extension, so everything from the last dot is cut:
            // "Audio/sfx/shot.wav" becomes "Audio/sfx/shot".
            if (dotIndex > 0)
			{
                path = path.Substring(0, path.LastIndexOf('.'));
			}
			else
			{
                Debuger.LogError("AudioSourceExtension Path Error Path : " + path);
				// No GameObject or AudioSource is created on this branch; the flag makes the entry
				// go away on the next Update.
				WillStop = true;
				return;
			}
            createAudioSourceByPath(path);
		}
        private void createAudioSourceByPath(string path)
        {
            // The GameObject is made before the type check, so an unknown type still gets one;
            // destroy() removes it later.
            _gameObj = new GameObject();
            AudioClip _audioClip = Resources.Load(path, typeof(AudioClip)) as AudioClip;
            if (AudioTyoe == AUDIO_TYPE.MUSIC)
            {
                _audioSouce = _gameObj.AddComponent<AudioSource>();
                _audioSouce.clip = _audioClip;
                _audioSouce.Play();
                // Looping music never ends by itself; it leaves the list only once it is flagged
                // with WillStop.
                _audioSouce.loop = true;
                _gameObj.name = ("AudioMusic");
            }
            else if (AudioTyoe == AUDIO_TYPE.EFFECT)
            {
                _audioSouce = _gameObj.AddComponent<AudioSource>();
                _audioSouce.clip = _audioClip;
                _audioSouce.Play();
                _gameObj.name = ("AudioEffect");
            }
        }

		/// <summary>
		/// An effect with no loop drops out of the list on the first Update after its clip
		/// finishes, because this then returns false.
		/// </summary>
		public bool isPlaying()
		{
			if (null == _audioSouce)
			{
				return false;
			}
			if (WillStop)
			{
				return false;
			}
			return _audioSouce.isPlaying;
		}

		public void setVolume(float _vol)
		{
			if (null != _audioSouce)
			{
				_audioSouce.volume = _vol;
			}
		}
		
		/// <summary>
		/// A second call does nothing, since the first nulls _gameObj.
		/// </summary>
		public void destroy()
		{
			if (null != _gameObj)
			{
				Object.Destroy(_gameObj);
				_audioSouce = null;
				_gameObj = null;
			}
			
		}

	}


	/// <summary>
	/// Scene component that owns every playing sound and applies volume and cleanup once per frame
	/// in Update.
	/// </summary>
	public class AudioMgr : MonoBehaviour
	{
        /// <summary>
        /// Set in Awake, so getInstance returns null until this component has been added.
        /// </summary>
        public static AudioMgr instance = null;

        /// <summary>
        /// Holds both music and effect entries, told apart by AudioTyoe.
        /// </summary>
        private List<AudioSourceExtension> _listAudioEffect;
        /// <summary>
        /// getAudioPathById loops over this without a null check, so it must be non-null before any
        /// id-based sound is played.
        /// </summary>
        public IList<Media> _mediaList;
        /// <summary>
        /// Both volumes stay in 0..1 and are reapplied every frame, so a change reaches sounds
        /// already playing on the next Update.
        /// </summary>
        private float _volume_eft = 1.0f;
        private float _volume_mus = 1.0f;

        private void Awake()
        {
            instance = this;
            _listAudioEffect = new List<AudioSourceExtension>();
            _mediaList = DatasManager.getDataInstance().GetMediaList();
        }

        private void Start()
        {
            
        }

		public static AudioMgr getInstance()
		{
			return instance;
		}

		public void playEffect(int _id)
		{
            // 0 为 空，判断啊
            if(_id <= 0)
			{
				// Ids of zero or below are refused before any GameObject is created.
				Debuger.LogError("error : AudioMgr PlayEffect Fail! == param#1(id) error! " + _id);
                return;
			}
			AudioSourceExtension _aseObj = new AudioSourceExtension(AUDIO_TYPE.EFFECT, _id);
		    // Tracked so that Update can set its volume and destroy it once it stops.
		    _listAudioEffect.Add(_aseObj);
		}
        public void playEffect(string path)
        {
            AudioSourceExtension _aseObj = new AudioSourceExtension(AUDIO_TYPE.EFFECT, path);
            _listAudioEffect.Add(_aseObj);
        }
        public void playMusic(int _id)
        {
            // 0 为 默认 大厅，判断啊
            if (_id <= 0)
			{
                Debuger.LogError("error : AudioMgr PlayMusic Fail! == param#!(id) error! " + _id);
                return;
			}
            // Old music is only flagged, so it keeps playing alongside the new track until the
            // next Update removes it.
            for (int i = 0; i < _listAudioEffect.Count; ++i)
            {
                AudioSourceExtension _ase = _listAudioEffect[i];
                if (AUDIO_TYPE.MUSIC == _ase.AudioTyoe)
                {
                    _ase.WillStop = true;
                }
            }

			AudioSourceExtension _aseObj = new AudioSourceExtension(AUDIO_TYPE.MUSIC, _id);
            _listAudioEffect.Add(_aseObj);
        }
        public void playMusic(string path)
        {
            for (int i = 0; i < _listAudioEffect.Count; ++i)
            {
                AudioSourceExtension _ase = _listAudioEffect[i];
                if (AUDIO_TYPE.MUSIC == _ase.AudioTyoe)
                {
                    _ase.WillStop = true;
                }
            }

            AudioSourceExtension _aseObj = new AudioSourceExtension(AUDIO_TYPE.MUSIC, path);
            _listAudioEffect.Add(_aseObj);
        }

        public void setMusicVolume(float _volume)
        {
            // Clamps to 0..1: -0.5 becomes 0, 1.7 becomes 1, 0.4 is kept.
            _volume_mus = (_volume >= 0) ? _volume : 0;
            _volume_mus = (_volume_mus <= 1) ? _volume_mus : 1;
        }
        public float getMusicVolume()
        {
            return _volume_mus;
        }

        public void setEffectVolume(float _volume)
        {
            _volume_eft = (_volume >= 0) ? _volume : 0;
            _volume_eft = (_volume_eft <= 1) ? _volume_eft : 1;
        }
        public float getEffectVolume()
        {
            return _volume_eft;
        }
        /// <summary>
        /// Flags every entry with this id, including several copies of the same effect.
        /// </summary>
        public void stopAudioById(int _id)
        {
            for (int i = 0; i < _listAudioEffect.Count; ++i)
            {
                AudioSourceExtension _ase = _listAudioEffect[i];
                if (_ase.AudioId == _id)
                {
                    _ase.WillStop = true;
                }
            }
        }
        public void stopAllAudio()
        {
            for (int i = 0; i < _listAudioEffect.Count; ++i)
            {
                AudioSourceExtension _ase = _listAudioEffect[i];
                _ase.WillStop = true;
            }
        }
        /// <summary>
        /// Linear search where the first matching id wins; no match returns string.Empty.
        /// </summary>
        public string getAudioPathById(int _id)
        {
            foreach(Media _media in _mediaList)
            {
                if (_media.id == _id)
                {
                    return _media.res_fullpath;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// The entry leaves the list before it is destroyed, so the caller must step its index
        /// back.
        /// </summary>
        private void removeAseObjInGourp(List<AudioSourceExtension> gourpArray, int killAseIndex)
        {
            AudioSourceExtension _killItem = gourpArray[killAseIndex];
            gourpArray.RemoveAt(killAseIndex);
            _killItem.destroy();
            _killItem = null;
        }

		void Update()
		{
            // Count is read again on every pass because entries are removed inside the loop.
            for (int i = 0; i < _listAudioEffect.Count; i++)
            {
                AudioSourceExtension _aseObj = _listAudioEffect[i];
                if (_aseObj.AudioTyoe == AUDIO_TYPE.EFFECT)
                {
                    _aseObj.setVolume(_volume_eft);
                }
                else if (_aseObj.AudioTyoe == AUDIO_TYPE.MUSIC)
                {
                    _aseObj.setVolume(_volume_mus);
                }
                if (!_aseObj.isPlaying())
                {
                    removeAseObjInGourp(_listAudioEffect, i);
                    // The next sound has moved into slot i, so it is looked at next.
                    i--;
                }
            }
		}
	}
}
