/*
 * Produces non-negative random integers and doubles from a cryptographic generator. Each value
 * draws four bytes from a 1024-byte buffer, which is refilled in full once used up. Next is the
 * single source, and the range and double methods derive from it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;

namespace Torritix.Astra.Sdk.Transmitter.Common.Helper
{
    [ExcludeFromCodeCoverage]
    public class SecureRandom : IDisposable
    {
        #region Members

        private const int BUFFERSIZE = 1024;

        private readonly byte[] randomBuffer;

        private readonly RandomNumberGenerator rngCryptoServiceProvider;

        private int bufferOffset;
        #endregion

        #region Constructor
        public SecureRandom()
        {
            this.randomBuffer = new byte[BUFFERSIZE];
            this.rngCryptoServiceProvider = RandomNumberGenerator.Create();
            // Starting the offset at the buffer end makes the first Next call fill the buffer.
            // Because 1024 is a multiple of four, a read never runs past the end.
            this.bufferOffset = this.randomBuffer.Length;
        }

        #endregion

        #region Methods

        public void Dispose()
        {
            this.rngCryptoServiceProvider.Dispose();
            GC.SuppressFinalize(this);
        }

        public int Next()
        {
            if (this.bufferOffset >= this.randomBuffer.Length)
            {
                this.FillBuffer();
            }

            // Clearing the sign bit keeps values between 0 and int.MaxValue.
            int val = BitConverter.ToInt32(this.randomBuffer, this.bufferOffset) & 0x7fffffff;
            this.bufferOffset += sizeof(int);
            return val;
        }

        public int Next(int maxValue)
        {
            if (maxValue == 0)
            {
                return 0;
            }

            return this.Next() % maxValue;
        }

        public int Next(int minValue, int maxValue)
        {
            if (maxValue < minValue)
            {
                throw new ArgumentOutOfRangeException("maxValue must be greater than or equal to minValue");
            }

            // Next(5, 10) returns 5 plus Next(5), which lies between 5 and 9. Equal bounds give a
            // range of 0 and return minValue.
            int range = maxValue - minValue;
            return minValue + this.Next(range);
        }

        public double NextDouble()
        {
            // Dividing by int.MaxValue makes 1.0 reachable, so the result lies between 0 and 1
            // inclusive.
            return (double)this.Next() / int.MaxValue;
        }

        private void FillBuffer()
        {
            this.rngCryptoServiceProvider.GetBytes(this.randomBuffer);
            this.bufferOffset = 0;
        }

        private void GetBytes(byte[] buff)
        {
            this.rngCryptoServiceProvider.GetBytes(buff);
        }
        #endregion
    }

}
