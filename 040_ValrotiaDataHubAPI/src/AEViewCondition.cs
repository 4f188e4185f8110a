using System.ComponentModel;

namespace Valrotia.DataHubAPI
{
    /// <summary>
    /// A condition as the alarm view lists it. It copies the condition's state, severity, message,
    /// time and source when built and on each UpdateInfo, and tells bound views.
    /// </summary>
    public class AEViewCondition : INotifyPropertyChanged
    {
        public AECondition Parent;
        public IAlarmViewModel ViewModel { get; private set; }
        public AEStateFlags State { get; private set; }
        public int Severity { get; private set; }
        public string Message { get; private set; }
        public AEConditionStatus Status { get; private set; }
        public FileTime TimeEvent { get; private set; }
        public string SourcePath { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public AEViewCondition(IAlarmViewModel viewModel, AECondition parent)
        {
            ViewModel = viewModel;
            Parent = parent;
            UpdateInfo();
        }

        public void UpdateInfo()
        {
            State = Parent.State;
            Severity = Parent.Severity;
            Message = Parent.Message;
            Status = new AEConditionStatus(State, Severity);
            TimeEvent = Parent.TimeEvent;
            SourcePath = Parent.SourcePath;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
        }
    }
}
