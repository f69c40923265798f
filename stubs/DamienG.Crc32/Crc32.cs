// Stand-in for the external DamienG.Security.Cryptography.Crc32 class, which no served package
// holds. Only the member the project calls; the work is handed on to System.IO.Hashing.
namespace DamienG.Security.Cryptography
{
    public static class Crc32
    {
        public static uint Compute(byte[] buffer) => System.IO.Hashing.Crc32.HashToUInt32(buffer);
    }
}
