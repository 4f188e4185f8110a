namespace Valrotia {
	/// <summary>
	/// Work handed to another thread; it returns its result, or null.
	/// </summary>
	public delegate object lambdaExpression();

	/// <summary>
	/// Contract the plugin uses to start and stop worker threads by class name.
	/// </summary>
	public interface DHMainCallbackInterface
	{	
		/// <summary>
		/// The argument is passed through to the thread created for the named class.
		/// </summary>
		ThreadClass InstantiateThread (string classname, object arg);		

		void TerminateThread (ThreadClass thread);								
	}

	public interface DHThreadCallbackInterface
	{	
		/// <summary>
		/// The flags use the same bit values as the matching DomainRegister options.
		/// </summary>
		DataPoint RegisterPoint (string domain, string name, PointRegister flags);

		DataPoint UnregisterPoint (string domain, string name);
	}
}
