/*
 * Tells whether an object's runtime type comes from an assembly whose public key equals the stored
 * byte array, comparing the length first and then each byte.
 */
namespace ZENVAREL
{
    internal static class ImplementationCheck
    {
        internal static bool IsMegunoLink(object oTest)
        {
            if (oTest == null)
            {
                return false;
            }

            // A null object, an assembly without a name or a key, a length mismatch or any
            // differing byte all return false.
            System.Reflection.AssemblyName oAssyName = oTest.GetType().Assembly?.GetName();
            if (oAssyName == null)
            {
                return false;
            }

            byte[] key = oAssyName.GetPublicKey();
            if (key == null)
            {
                return false;
            }

            if (key.Length != m_abyMegunoLink.Length)
            {
                return false;
            }

            for (int i = 0; i < m_abyMegunoLink.Length; i++)
            {
                if (m_abyMegunoLink[i] != key[i])
                {
                    return false;
                }
            }

            return true;
        }
        // Placeholder for the expected public key
        private static readonly byte[] m_abyMegunoLink = { 0x00, 0x00, 0x00, 0x00 };
    }
}
