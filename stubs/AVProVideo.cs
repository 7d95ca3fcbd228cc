// Stand-in for AVPro Video's MediaPlayer: opens a local MP4, reads its duration from the header, runs its clock with the frames and raises the player events.
using System;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Events;

namespace RenderHeads.Media.AVProVideo
{
    public interface IMediaControl
    {
        bool IsPlaying();
        bool IsFinished();
        void Play();
        void Pause();
        void Rewind();
        void CloseVideo();
        float GetCurrentTimeMs();
    }

    public interface IMediaInfo
    {
        float GetDurationMs();
    }

    [Serializable]
    public class MediaPlayerEvent : UnityEvent<MediaPlayer, MediaPlayerEvent.EventType, ErrorCode>
    {
        public enum EventType { MetaDataReady, ReadyToPlay, Started, FirstFrameReady, FinishedPlaying, Error }
    }

    public class MediaPlayer : MonoBehaviour
    {
        public enum FileLocation { AbsolutePathOrURL, RelativeToProjectFolder, RelativeToStreamingAssetsFolder, RelativeToDataFolder, RelativeToPeristentDataFolder }

        public FileLocation m_VideoLocation = FileLocation.RelativeToStreamingAssetsFolder;
        public string m_VideoPath;
        public bool m_Loop;

        readonly Playback _media = new Playback();
        MediaPlayerEvent _events;
        bool _readyFired, _startedFired, _finishedFired, _firstFrame;

        public IMediaControl Control => _media;
        public IMediaInfo Info => _media;
        public MediaPlayerEvent Events => _events ??= new MediaPlayerEvent();

        /// <summary>
        /// Unlike AVPro, which decodes and renders the video, this stub only reads the duration
        /// from the MP4 header and runs a clock from it; it produces no frames or textures.
        /// </summary>
        public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay = true)
        {
            m_VideoLocation = location; m_VideoPath = path;
            _media.CloseVideo();
            _readyFired = _startedFired = _finishedFired = _firstFrame = false;
            string file = Resolve(location, path);
            double ms = -1;
            try { ms = Mp4DurationMs(file); } catch (Exception e) { Debug.LogError("[AVProVideo] " + e.Message); }
            if (ms < 0)
            {
                Debug.LogError("[AVProVideo] Error: Loading failed.  File not found or invalid: " + file);
                Events.Invoke(this, MediaPlayerEvent.EventType.Error, ErrorCode.LoadFailed);
                return false;
            }
            _media.Open((float)ms);
            if (autoPlay) _media.Play();
            return true;
        }

        static string Resolve(FileLocation location, string path)
        {
            if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) return path.Substring(7).Replace('\\', '/');
            switch (location)
            {
                case FileLocation.RelativeToStreamingAssetsFolder: return Path.Combine(Settings.StreamingAssetsPath, path);
                case FileLocation.RelativeToPeristentDataFolder: return Path.Combine(Settings.PersistentDataPath, path);
                case FileLocation.RelativeToDataFolder: return Path.Combine(Settings.ProjectDir, "Assets", path);
                case FileLocation.RelativeToProjectFolder: return Path.Combine(Settings.ProjectDir, path);
                default: return path;
            }
        }

        // The movie header ('moov' > 'mvhd') gives the timescale and the duration in its units.
        static double Mp4DurationMs(string file)
        {
            // Only an existing local file with a 'moov'/'mvhd' box loads here. HTTP URLs and other
            // files give -1 and the LoadFailed error, while AVPro can stream from a URL.
            if (!File.Exists(file)) return -1;
            using var r = new BinaryReader(File.OpenRead(file));
            return FindBox(r, r.BaseStream.Length, "moov", moovEnd => FindBox(r, moovEnd, "mvhd", _ =>
            {
                int version = r.ReadByte();
                r.ReadBytes(3 + (version == 1 ? 16 : 8));
                uint scale = ReadU32(r);
                ulong dur = version == 1 ? (ulong)ReadU32(r) << 32 | ReadU32(r) : ReadU32(r);
                return scale == 0 ? -1 : dur * 1000.0 / scale;
            }));
        }
        static uint ReadU32(BinaryReader r) { var b = r.ReadBytes(4); return (uint)(b[0] << 24 | b[1] << 16 | b[2] << 8 | b[3]); }
        static double FindBox(BinaryReader r, long end, string type, Func<long, double> inside)
        {
            var s = r.BaseStream;
            while (s.Position + 8 <= end)
            {
                long start = s.Position, size = ReadU32(r);
                string t = Encoding.ASCII.GetString(r.ReadBytes(4));
                if (size == 1) size = (long)((ulong)ReadU32(r) << 32 | ReadU32(r));
                else if (size == 0) size = end - start;
                if (size < 8) return -1;
                if (t == type) return inside(start + size);
                s.Position = start + size;
            }
            return -1;
        }

        void Update()
        {
            _media.Advance(Time.deltaTime * 1000f, m_Loop);
            if (!_media.Opened) return;
            // As AVPro: Started fires each time playback (re)starts, FinishedPlaying each time the end is reached.
            if (_startedFired && !_media.IsPlaying()) _startedFired = false;
            if (_finishedFired && !_media.IsFinished()) _finishedFired = false;
            if (!_readyFired) { _readyFired = true; Fire(MediaPlayerEvent.EventType.MetaDataReady); Fire(MediaPlayerEvent.EventType.ReadyToPlay); }
            if (!_startedFired && _media.IsPlaying())
            {
                _startedFired = true;
                Fire(MediaPlayerEvent.EventType.Started);
                if (!_firstFrame) { _firstFrame = true; Fire(MediaPlayerEvent.EventType.FirstFrameReady); }
            }
            if (!_finishedFired && _media.IsFinished()) { _finishedFired = true; Fire(MediaPlayerEvent.EventType.FinishedPlaying); }
        }
        void Fire(MediaPlayerEvent.EventType e) => Events.Invoke(this, e, ErrorCode.None);

        void OnDestroy() => _media.CloseVideo();

        sealed class Playback : IMediaControl, IMediaInfo
        {
            float _duration, _time;
            bool _playing, _finished;
            internal bool Opened;

            internal void Open(float durationMs) { Opened = true; _duration = durationMs; _time = 0; _finished = false; }
            internal void Advance(float ms, bool loop)
            {
                if (!_playing) return;
                _time += ms;
                if (_time < _duration) return;
                if (loop && _duration > 0) _time %= _duration;
                else { _time = _duration; _playing = false; _finished = true; }
            }

            public bool IsPlaying() => _playing;
            public bool IsFinished() => _finished;
            public void Play() { if (!Opened) return; if (_finished) Rewind(); _playing = true; }
            public void Pause() => _playing = false;
            public void Rewind() { _time = 0; _finished = false; }
            public void CloseVideo() { Opened = _playing = _finished = false; _time = _duration = 0; }
            public float GetCurrentTimeMs() => _time;
            public float GetDurationMs() => _duration;
        }
    }
}
