/*
 * Serializes values by appending their bytes to a byte list, the Canvas, in the order the Write
 * calls are made. Numbers and booleans go in as BitConverter bytes, which follow the machine's
 * byte order. Strings and byte arrays written through WriteByteArray get a two-byte length prefix
 * first. Initialize, or the constructor taking a canvas, must run before any Write, since the
 * parameterless constructor leaves Canvas null.
 */
using Lockstep.Serialize;
using System;
using System.Collections.Generic;
using System.Text;

namespace Lockstep {
    public class Writer {
        public FastCollections.FastList<byte> Canvas { get; private set; }

        public Writer() {}

        public Writer(FastCollections.FastList<byte> canvas) {
            Initialize(canvas);
        }

        /// <summary>
        /// The list passed in is emptied, so anything it held before is lost.
        /// </summary>
        public void Initialize(FastCollections.FastList<byte> canvas)
        {
            canvas.FastClear();
            Canvas = canvas;
        }

        public void Write(Byte value) {
            Canvas.Add(value);
        }

        /// <summary>
        /// No length prefix is written here, so the reader must already know the count.
        /// </summary>
        public void Write(Byte[] values) {
            Canvas.AddRange(values);
        }

        public void Write(Int16 value) {
            Canvas.AddRange(BitConverter.GetBytes(value));
        }

        public void Write(UInt16 value) {
            Canvas.AddRange(BitConverter.GetBytes(value));
        }

        public void Write(Int32 value) {
            Canvas.AddRange(BitConverter.GetBytes(value));
        }

        public void Write(UInt32 value) {
            Canvas.AddRange(BitConverter.GetBytes(value));
        }

        public void Write(Int64 value) {
            Canvas.AddRange(BitConverter.GetBytes(value));
        }

        public void Write(UInt64 value) {
            Canvas.AddRange(BitConverter.GetBytes(value));
        }

        public void Write(Boolean value) {
            Canvas.AddRange(BitConverter.GetBytes(value));
        }

        public void Write(String value) {
            var values    = Encoding.Unicode.GetBytes(value);
            // The cast keeps only the low 16 bits of the byte count. Unicode here is UTF-16, so
            // "ab" writes the prefix 4 and then four bytes.
            var byteCount = (UInt16)values.Length;
            Canvas.AddRange(BitConverter.GetBytes(byteCount));
            Canvas.AddRange(values);
        }

        public void WriteByteArray(byte[] byteArray) //Byte array has to be written explicitly (overload ambiguity)
        {
            UInt16 byteCount = (UInt16) byteArray.Length;
            Canvas.AddRange(BitConverter.GetBytes(byteCount));
            Canvas.AddRange(byteArray);
        }

        /// <summary>
        /// The data object writes its own fields back through this writer.
        /// </summary>
        public void Write(ICommandData data) {
            data.Write(this);
        }

        public void Reset()
        {
            Canvas.FastClear();
        }
    }
}
