/*
 * Reads JSON token by token for the decoders: the Is properties test the current token, Read
 * advances, Skip passes over, and each typed Read method returns the current value.
 */
using System;

namespace Dropbox.Api.Stone
{
    internal interface IJsonReader
    {
        bool IsStartObject { get; }

        bool IsEndObject { get; }

        bool IsStartArray { get; }

        bool IsEndArray { get; }

        bool IsPropertyName { get; }

        bool IsNull { get; }

        bool Read();

        void Skip();

        int ReadInt32();

        long ReadInt64();

        uint ReadUInt32();

        ulong ReadUInt64();

        double ReadDouble();

        float ReadSingle();

        DateTime ReadDateTime();

        bool ReadBoolean();

        byte[] ReadBytes();

        string ReadString();
    }
}
