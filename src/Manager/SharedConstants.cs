/*
 * Exposes one static, publicly assignable Constants field, null until set.
 */
using Minerel.Model.Constants;

namespace Minerel.Manager
{
    public class SharedConstants
    {
        public static Constants I;
    }
}
