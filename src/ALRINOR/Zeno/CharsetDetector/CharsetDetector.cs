/*
 * Guesses the text encoding of bytes in two phases: Feed inspects bytes as they arrive, and
 * DataEnd decides once all input is in. The first non-empty chunk is checked for a byte order
 * mark, which settles Charset at once with confidence 1. Otherwise every byte updates a high-byte
 * flag and a UTF-8 validator. The validator's pending continuation count and character count
 * persist across calls, so a sequence split between chunks is still followed. Once Charset is set,
 * further Feed and DataEnd calls return without doing anything.
 */
using System;
using System.IO;
using ALRINOR.Zeno.CharsetDetector.Charsets;

namespace ALRINOR.Zeno.CharsetDetector
{
    /// <summary>
    /// Detects the charset of fed bytes: a byte order mark names it at once, else pure ASCII,
    /// then UTF-8 while every multi-byte sequence is well formed, else the single-byte Latin-1.
    /// Charset stays null when nothing was fed.
    /// </summary>
    public class CharsetDetector
    {
        /// <summary>
        /// Moves from PureASCII to EscASCII on an ESC byte and to Highbyte on any byte of 0x80 or
        /// more; only Highbyte changes the verdict in DataEnd.
        /// </summary>
        private InputState m_inputState = InputState.PureASCII;
        private ProbingState m_utf8State = ProbingState.Detecting;
        /// <summary>
        /// Continuation bytes still expected for the current UTF-8 sequence; a nonzero value at
        /// DataEnd means the input ended inside a character.
        /// </summary>
        private int m_utf8Pending;
        private int m_utf8MultiByteChars;
        private bool m_gotData;

        public string Charset { get; private set; }

        public float Confidence { get; private set; }

        public void Feed(Stream stream)
        {
            byte[] buffer = new byte[1024];
            int read;
            while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                Feed(buffer, 0, read);
        }

        public void Feed(byte[] buf, int offset, int len)
        {
            if (Charset != null || len <= 0)
                return;

            if (!m_gotData)
            {
                m_gotData = true;
                // Only the first non-empty chunk reaches this check, because m_gotData is set just
                // before it.
                Charset = GetCharsetFromBOM(buf, offset, len);
                if (Charset != null)
                {
                    Confidence = 1.0f;
                    return;
                }
            }

            for (int i = offset; i < offset + len; i++)
            {
                byte b = buf[i];
                if (b >= 0x80)
                    m_inputState = InputState.Highbyte;
                else if (b == 0x1B && m_inputState == InputState.PureASCII)
                    m_inputState = InputState.EscASCII;

                // Once the validator returns NotMe it stays there, and later bytes are no longer
                // checked for UTF-8.
                if (m_utf8State == ProbingState.Detecting)
                    m_utf8State = NextUtf8State(b);
            }
        }

        public void DataEnd()
        {
            if (Charset != null || !m_gotData)
                return;

            if (m_inputState != InputState.Highbyte)
            {
                Charset = "ASCII";
                Confidence = 1.0f;
            }
            else if (m_utf8State != ProbingState.NotMe && m_utf8Pending == 0)
            {
                // With 3 multi-byte characters the confidence is 0.99 × (1 − 0.125) ≈ 0.866; from
                // 6 characters on it is 0.99.
                Charset = "UTF-8";
                // Each well formed multi-byte character makes a chance hit less likely.
                Confidence = m_utf8MultiByteChars < 6 ? 0.99f * (1.0f - (float)Math.Pow(0.5, m_utf8MultiByteChars)) : 0.99f;
            }
            else
            {
                Charset = "ISO-8859-1";
                Confidence = 0.5f;
            }
        }

        private ProbingState NextUtf8State(byte b)
        {
            if (m_utf8Pending > 0)
            {
                // Every continuation must have the form 10xxxxxx; any other byte ends the UTF-8
                // hypothesis.
                if ((b & 0xC0) != 0x80)
                    return ProbingState.NotMe;
                if (--m_utf8Pending == 0)
                    m_utf8MultiByteChars++;
            }
            else if (b >= 0xC2 && b <= 0xDF)
                m_utf8Pending = 1;
            else if ((b & 0xF0) == 0xE0)
                m_utf8Pending = 2;
            else if (b >= 0xF0 && b <= 0xF4)
                m_utf8Pending = 3;
            else if (b >= 0x80)
                return ProbingState.NotMe;
            return ProbingState.Detecting;
        }

        private static string GetCharsetFromBOM(byte[] buf, int offset, int len)
        {
            // Each mark is compared from offset, and only when len holds enough bytes for it.
            if (len >= 3 && buf[offset] == 0xEF && buf[offset + 1] == 0xBB && buf[offset + 2] == 0xBF)
                return "UTF-8";
            if (len >= 2 && buf[offset] == 0xFE && buf[offset + 1] == 0xFF)
                return "UTF-16BE";
            if (len >= 2 && buf[offset] == 0xFF && buf[offset + 1] == 0xFE)
                return "UTF-16LE";
            return null;
        }
    }
}
