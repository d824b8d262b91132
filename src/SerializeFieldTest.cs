/*
 * Offers NotNullTest as an extension on Unity objects and for any object.
 */
using UnityEngine;

namespace Minerel {
    public static class SerializeFieldTest {
        public static void NotNullTest(this UnityEngine.Object target) {

        }

        public static void NotNullTest(object target) {
        }
    }
}
