/*
 * Holds the alarm state of one condition, which extends an event record. It keeps state flags, the
 * active subcondition, quality, the times of the last acknowledgement and of activity changes, who
 * acknowledged and with what comment, a cookie, and a name-keyed subcondition table. Acknowledge
 * hands the condition, actor and message to the model's RequestAck and returns its answer, so the
 * model must be set before it is called.
 */
using System.Collections.Generic;
using System.Windows;

namespace Valrotia.DHSilverlightAPI
{
	public class AECondition : AEEvent
	{
		private DataHubAlarmModel _model;
		public DataHubAlarmModel Model
		{
			get { return _model; }
			set { _model = value; }
		}

		private AEStateFlags _state;
		public AEStateFlags State
		{
			get { return _state; }
			set { _state = value; }
		}

		private AESubCondition _subCondition;
		public AESubCondition ActiveSubcondition
		{
			get { return _subCondition; }
			set { _subCondition = value; }
		}

		private int _quality;
		public int Quality
		{
			get { return _quality; }
			set { _quality = value; }
		}

		private FileTime _timeLastAck;
		public FileTime TimeLastAck
		{
			get { return _timeLastAck; }
			set { _timeLastAck = value; }
		}

		private FileTime _timeLastSubcondActive;
		public FileTime TimeLastSubcondActive
		{
			get { return _timeLastSubcondActive; }
			set { _timeLastSubcondActive = value; }
		}

		private FileTime _timeLastActive;
		public FileTime TimeLastActive
		{
			get { return _timeLastActive; }
			set { _timeLastActive = value; }
		}

		private FileTime _timeLastInactive;
		public FileTime TimeLastInactive
		{
			get { return _timeLastInactive; }
			set { _timeLastInactive = value; }
		}

		private string _acknowleger;
		public string Acknowleger
		{
			get { return _acknowleger; }
			set { _acknowleger = value; }
		}

		private string _comment;
		public string Comment	
		{
			get { return _comment; }
			set { _comment = value; }
		}

		private int _cookie;
		public int Cookie
		{
			get { return _cookie; }
			set { _cookie = value; }
		}

		private Dictionary<string, AESubCondition> _subconditions;
		public Dictionary<string, AESubCondition> Subconditions
		{
			get { return _subconditions; }
			set { _subconditions = value; }
		}

		/// <summary>
		/// Only the model and an empty subcondition table are set here. State, ActiveSubcondition
		/// and the FileTime fields stay null until a caller assigns them.
		/// </summary>
		public AECondition(DataHubAlarmModel model)
		{
			Model = model;
			Subconditions = new Dictionary<string, AESubCondition>();
		}

		/// <summary>
		/// The outcome is whatever RequestAck reports; nothing on this object is changed here.
		/// </summary>
		public bool Acknowledge(string actor, string message)
		{
			return Model.RequestAck(this, actor, message);
		}
	}
}
