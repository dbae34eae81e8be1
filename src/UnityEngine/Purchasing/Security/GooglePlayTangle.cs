/*
 * Follows the same arrangement for a second payload: static data, order and key are set once at
 * type initialization, and Data hands all three to the shared helper and returns its byte array.
 */
using UnityEngine.Purchasing.Security;
namespace UnityEngine.Purchasing.Security {
    public class GooglePlayTangle
    {
        public GooglePlayTangle()
        {
        }

        /// <summary>
        /// Like the other payload, this text is decoded from Base64 once, during static
        /// initialization.
        /// </summary>
        private static byte[] data = System.Convert.FromBase64String("VSpyAv4CqjsHNEq02LtSxX+DcYbPtClQdaUb+MYIs8hL5O2bDnY776fvQ08eFh8PW725Ir7J5lY+e6eU9hojnTec36L5RPiI8HiCwDsPvZhc7m1OXGFqZUbqJOqbYW1tbWlsb2gMN7dxnV2rn+M7wzDA/4UifXpZN6GTXOaGIHbHabqjaG+wvwdvZsWwz0e5Z24hB9dG6ehUmQjy5VTkcO5tY2xc7m1mbu5tbWzQLG7Bd7RjVea+cfdNaN4D2SBU8+rG0SpERhBMyQo1ULSwMiBOGJcmMiZ9t4SeW7r3/9FTcirG7aFKFELeolvDbZm7d+MCqGzgv9Q02ze1GP2yJBJdZswMempicZCysZNR0GvNIYiT6oXFkRXzNaHzbXYib25vbWxt");
        private static int[] order = new int[] { 9,10,3,5,9,11,6,13,10,9,11,13,13,13,14 };
        private static int key = 108;

        public static byte[] Data() {
            return Obfuscator.DeObfuscate(data, order, key);
        }
    }
}
