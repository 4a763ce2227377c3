/*
 * Fixed-capacity byte FIFO: Put writes at writePos and Get reads at readPos, each index advancing
 * modulo size, while used counts stored bytes so that full and empty, where both indexes coincide,
 * can be told apart. Callers should check IsFull, IsEmpty or Free first, since Put on a full
 * buffer and Get on an empty one throw ApplicationException.
 */
using System;

namespace GalvoTra.WinKeyer
{
    public class CircularBuffer
    {
        byte[] data;
        public int readPos;
        public int writePos;
        /// <summary>
        /// Ranges from 0 to size; IsFull, IsEmpty and Free all read it, so it must move in step
        /// with the indexes.
        /// </summary>
        public int used;
        public int size;

        //*************************************************************************
        public CircularBuffer(int size)
        {
            this.size = size;
            data = new byte[size];
            readPos = 0;
            writePos = 0;
            used = 0;
        }

        //*************************************************************************
        public void Put(byte ch)
        {
            if (IsFull())
            {
                throw new ApplicationException("CircularBuffer: Put - IsFull");
            }
            else
            {
                try
                {
                    data[writePos] = ch;
                    // Wraps to 0 after the last slot, e.g. with size 4, writePos 3 becomes 0.
                    writePos = (writePos + 1) % size;
                    used++;
                }

                catch
                {
                    throw;
                }
            }
        }

        //*************************************************************************
        public byte Get()
        {
            if (IsEmpty())
            {
                throw new ApplicationException("tbdb10");
            }
            else
            {
                try
                {
                    byte temp = data[readPos];
                    readPos = (readPos + 1) % size;
                    used--;
                    return temp;
                }

                catch
                {
                    throw;
                }
            }
        }

        //*************************************************************************
        public bool IsFull()
        {
            // With size 0 and used 0 this is true, so Put throws before the modulo could divide by
            // zero.
            if (used == size) return (true); return false;
        }

        //*************************************************************************
        public bool IsEmpty()
        {
            if (used == 0) return (true); return false;
        }

        //*************************************************************************
        //*** PROPERTIES ********
        public int Free
        {
            // Example: size 8 with 3 bytes stored gives 5.
            get { return (size - used); }
        }
    }
}
