namespace DataHubWebView.Core
{
  using Ninject;

  /// <summary>
  /// Dependency Injection for the Core application.
  /// </summary>
  public static class IoC
  {
    /// <summary>
    /// Created on first use of the class, so Get works even before Setup runs.
    /// </summary>
    public static IKernel Kernel { get; private set; } = new StandardKernel();

    /// <summary>
    /// Resolved from the kernel on every access; nothing is cached here.
    /// </summary>
    public static IUIManager UI => Get<IUIManager>();

    /// <summary>
    /// Setup the IoC services. This <strong>must</strong> be called prior to usage.
    /// </summary>
    public static void Setup()
    {
      BindViewModels();

      // The dialogs are shown through the designer's UI manager.
      Kernel.Bind<IUIManager>().ToConstant(new UIManager());
    }

    private static void BindViewModels()
    {
      // ToConstant makes every Get<ApplicationViewModel> return this single instance.
      Kernel.Bind<ApplicationViewModel>().ToConstant(new ApplicationViewModel());
    }

    public static T Get<T>()
    {
      return Kernel.Get<T>();
    }
  }
}
