/*
 * Abstract base giving derived messages protected, overridable Destination and Content values of
 * any object type.
 */
namespace DalleRex.CommonData
{
    public abstract class MessageBase
    {
        protected virtual object Destination { get; set; }
        protected virtual object Content { get; set; }

        protected MessageBase()
        {
        }
    }
}
