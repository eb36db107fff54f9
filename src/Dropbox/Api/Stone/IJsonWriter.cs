/*
 * Writes JSON for the encoders as a sequence of calls: typed values and null, start and end
 * markers for objects and arrays, and property names, which callers must issue in valid JSON
 * order.
 */
using System;

namespace Dropbox.Api.Stone
{
    internal interface IJsonWriter
    {
        void WriteInt32(int value);

        void WriteInt64(long value);

        void WriteUInt32(uint value);

        void WriteUInt64(ulong value);

        void WriteDouble(double value);

        void WriteSingle(float value);

        void WriteDateTime(DateTime value);

        void WriteBoolean(bool value);

        void WriteBytes(byte[] value);

        void WriteString(string value);

        void WriteNull();

        void WriteStartObject();

        void WriteEndObject();

        void WriteStartArray();

        void WriteEndArray();

        void WritePropertyName(string name);
    }
}
