/*
 * Two serializable data shapes: ObjectData is equal by ID and hashes to it, while ItemData
 * compares codes case-insensitively and hashes the lowercased code with CRC32 so that equal codes
 * get equal hashes.
 */
using System;
using System.Text;
using DamienG.Security.Cryptography;

namespace DataAccess
{
    [Serializable]
    public class ObjectData
    {
        [QueryParameter(true)]
        public virtual int ID { get; set; }
        public virtual string Name { get; set; }

        public override string ToString() => Name;
        public override bool Equals(object obj) => obj is ObjectData o && o.ID == ID;
        public override int GetHashCode() => ID;
    }

    [Serializable]
    public class ItemData
    {
        protected string code;

        [QueryParameter(true)]
        public virtual string Code { get => code; set => code = value?.Trim(); }
        public virtual string Name { get; set; }

        public override string ToString() => code;
        public override bool Equals(object obj) => (obj as ItemData)?.code.ToLowerInvariant() == code.ToLowerInvariant();
        public override int GetHashCode() => (int)Crc32.Compute(Encoding.Default.GetBytes(code.ToLowerInvariant()));
    }
}
