/*
 * Differs from StatelessProcessor only by returning false from StopOnFirstTrue; both constructors
 * pass straight to the base.
 */
using Valrotia;

namespace Plugin_Notification.Processors
{
    [Processor(Id = "EveryState", Name = "Every State", LicenseKey = "NOT")]
    public class EveryStateProcessor : StatelessProcessor
    {
        protected override bool StopOnFirstTrue
        {
            get
            {
                return false;
            }
        }

        public EveryStateProcessor()
        {
        }

        public EveryStateProcessor(NotificationThread owner)
            : base(owner)
        {
        }
    }
}
