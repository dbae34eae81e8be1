/*
 * Holds a fixed byte payload with two companion values and exposes them through one static
 * accessor, Data. Data passes all three to a shared static helper and returns the byte array that
 * helper produces. All state is static and is set once, when the type is first used. Every call
 * therefore starts from the same inputs, and no instance is needed.
 */
using UnityEngine.Purchasing.Security;
namespace UnityEngine.Purchasing.Security {
    public class AppleTangle
    {
        /// <summary>
        /// The constructor does nothing, because every member that Data reads is static.
        /// </summary>
        public AppleTangle()
        {
        }

        /// <summary>
        /// The text is decoded from Base64 once, during static initialization, so malformed text
        /// would surface as a TypeInitializationException on first use of the type.
        /// </summary>
        private static byte[] data = System.Convert.FromBase64String("RE0IYUZLBhkOGAwuK30sIzs1aVg+GDwuK30sKzslaVhYRE0IekdHXGHwXrcbPE2JX7zhBSorKSgpi6opQU5BS0lcQUdGCGldXEBHWkFcURkYOS4rfSwiOyJpWFhETQhhRksGGQQIS01aXEFOQUtJXE0IWEdEQUtRozGh9tFjRN0vgwoYKsAwFtB4IftcQEdaQVxRGT4YPC4rfSwrOyVpWBsechhKGSMYIS4rfSwuOyp9exk7T6cgnAjf44QECEdYnhcpGKSfa+fxHlfpr33xj7GRGmrT8P1ZtlaJeoOLWbpve33phwdpm9DTy1jlzotkV2mAsNH54k60DEM5+IuTzDMC6zdMHQs9Yz1xNZu83960tud4kulweAhJRkwIS01aXEFOQUtJXEFHRghYBmiO329lVyB2GDcuK301CywwGD4IR04IXEBNCFxATUYISVhYREFLSSwuOyp9exk7GDkuK30sIjsiaVhY6EsbX98SLwR+w/InCSbyklsxZ50dGhkcGBsecj8lGx0YGhgRGhkcGCe1FdsDYQAy4NbmnZEm8XY0/uMVcY8tIVQ/aH45Nlz7n6MLE2+L/UclLiECrmCu3yUpKS0tKCuqKSkodG1WN2RDeL5poexcSiM4q2mvG6KpWERNCHpHR1wIa2kYNj8lGB4YHBovxFURq6N7CPsQ7JmXsmciQ9cD1FpJS1xBS00IW1xJXE1FTUZcWwYYnRKF3CcmKLojmQk+Blz9FCXzSj4YqiyTGKori4grKikqKikqGCUuIZ8zlbtqDDoC7yc1nmW0dkvgY6g/qikoLiECrmCu30tMLSkYqdoYAi7hMVrddSb9V3ez2g0rkn2nZXUl2SB2GKopOS4rfTUILKopIBiqKSwYDMrD+Z9Y9ydtyQ/i2UVQxc+dPz83ufM2b3jDLcV2UawFwx6Kf2R9xBUOTwiiG0LfJarn9sOLB9F7QnNMUQhJW1tdRU1bCElLS01YXElGS00uK301Jiw+LDwD+EFvvF4h1txDpR6xZAVQn8Wks/TbX7PaXvpfGGfpqDwD+EFvvF4h1txDpQZojt9vZVcOGAwuK30sIzs1aVhYRE0Ia01aXF9fBklYWERNBktHRQdJWFhETUtJek1EQUlGS00IR0YIXEBBWwhLTVoCrmCu3yUpKS0tKBhKGSMYIS4rfUpETQhbXElGTElaTAhcTVpFWwhJvbZSJIxvo3P8Ph8b4+wnZeY8QflSGKopXhgmLit9NScpKdcsLCsqKS4YJy4rfTU7KSnXLC0YKykp1xg1Bxip6y4gAy4pLS0vKioYqZ4yqZuZGHDEciwapECbpzX2TVvXT3ZNlC0oK6opJygYqikiKqopKSjMuYEhIAMuKS0tLyopPjZAXFxYWxIHB18Ia2kYqikKGCUuIQKuYK7fJSkpKUZMCEtHRkxBXEFHRlsIR04IXVtNWERNCGtNWlxBTkFLSVxBR0YIaV03rautM7EVbx/agbNopgT8mbg68FxBTkFLSVxNCEpRCElGUQhYSVpcgPRWCh3iDf3xJ/5D/IoMCznfiYSW3FuzxvpMJ+NRZxzwihbRUNdD4KdbqUjuM3MhB7qa0Gxg2EgQtj3deIKi/fLM1PghLx+YXV0J");
        /// <summary>
        /// order and key go unchanged to the helper alongside data on every call, so the three are
        /// read as one set.
        /// </summary>
        private static int[] order = new int[] { 3,12,27,11,9,44,16,44,8,21,58,24,17,20,45,31,41,27,57,44,22,52,47,25,41,51,46,51,41,59,34,44,33,53,44,56,40,44,48,53,58,58,48,51,48,57,58,59,48,58,57,56,59,56,59,58,56,59,59,59,60 };
        private static int key = 40;

        /// <summary>
        /// The helper runs again on every call, because Data does not cache its result.
        /// </summary>
        public static byte[] Data() {
            return Obfuscator.DeObfuscate(data, order, key);
        }
    }
}
