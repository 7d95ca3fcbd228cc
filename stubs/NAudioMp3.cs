// Stand-in for NAudio's Mp3FileReader (whose decoder needs Windows ACM): NAudio.Core's reader base with frames decoded by NLayer to 16-bit PCM.
using System;
using System.IO;
using NLayer;

namespace NAudio.Wave
{
    /// <summary>
    /// Nothing here releases unmanaged resources: Dispose below is empty, unlike NAudio's ACM
    /// decompressor, whose Dispose closes its ACM conversion stream.
    /// </summary>
    public class Mp3FileReader : Mp3FileReaderBase
    {
        public Mp3FileReader(Stream inputStream) : base(inputStream, wf => new NLayerDecompressor(wf)) { }

        sealed class NLayerDecompressor : IMp3FrameDecompressor
        {
            readonly MpegFrameDecoder _decoder = new MpegFrameDecoder();
            readonly float[] _samples = new float[1152 * 2];
            public WaveFormat OutputFormat { get; }

            public NLayerDecompressor(WaveFormat source) { OutputFormat = new WaveFormat(source.SampleRate, 16, source.Channels); }

            public int DecompressFrame(Mp3Frame frame, byte[] dest, int destOffset) => DecompressFrame(frame, dest.AsSpan(destOffset));
            public int DecompressFrame(Mp3Frame frame, Span<byte> dest)
            {
                int n = _decoder.DecodeFrame(new Frame(frame), _samples, 0);
                for (int i = 0; i < n; i++)
                {
                    short v = (short)Math.Clamp((int)Math.Round(_samples[i] * 32767f), short.MinValue, short.MaxValue);
                    dest[2 * i] = (byte)v;
                    dest[2 * i + 1] = (byte)(v >> 8);
                }
                return n * 2;
            }
            public void Reset() => _decoder.Reset();
            public void Dispose() { }
        }

        // NAudio's frame seen as NLayer's: header fields from the raw bytes, bits read after the header (and CRC).
        sealed class Frame : IMpegFrame
        {
            readonly Mp3Frame _f;
            readonly byte[] _raw;
            int _pos, _bitBucket, _bitsInBucket;
            public Frame(Mp3Frame f) { _f = f; _raw = f.RawData; Reset(); }

            public int SampleRate => _f.SampleRate;
            public int SampleRateIndex => (_raw[2] >> 2) & 3;
            public int FrameLength => _f.FrameLength;
            public int BitRate => _f.BitRate;
            public NLayer.MpegVersion Version => ((_raw[1] >> 3) & 3) switch { 3 => NLayer.MpegVersion.Version1, 2 => NLayer.MpegVersion.Version2, 0 => NLayer.MpegVersion.Version25, _ => NLayer.MpegVersion.Unknown };
            public NLayer.MpegLayer Layer => ((_raw[1] >> 1) & 3) switch { 3 => NLayer.MpegLayer.LayerI, 2 => NLayer.MpegLayer.LayerII, 1 => NLayer.MpegLayer.LayerIII, _ => NLayer.MpegLayer.Unknown };
            public MpegChannelMode ChannelMode => (MpegChannelMode)((_raw[3] >> 6) & 3);
            public int ChannelModeExtension => (_raw[3] >> 4) & 3;
            public int SampleCount => _f.SampleCount;
            public int BitRateIndex => (_raw[2] >> 4) & 15;
            public bool IsCopyrighted => ((_raw[3] >> 3) & 1) == 1;
            public bool HasCrc => (_raw[1] & 1) == 0;
            public bool IsCorrupted => false;

            public void Reset() { _pos = HasCrc ? 6 : 4; _bitBucket = 0; _bitsInBucket = 0; }
            public int ReadBits(int bitCount)
            {
                if (bitCount < 1 || bitCount > 32) throw new ArgumentOutOfRangeException(nameof(bitCount));
                long value = 0;
                for (int i = 0; i < bitCount; i++)
                {
                    if (_bitsInBucket == 0)
                    {
                        if (_pos >= _raw.Length) throw new EndOfStreamException();
                        _bitBucket = _raw[_pos++]; _bitsInBucket = 8;
                    }
                    value = value << 1 | (uint)((_bitBucket >> --_bitsInBucket) & 1);
                }
                return (int)value;
            }
        }
    }
}
