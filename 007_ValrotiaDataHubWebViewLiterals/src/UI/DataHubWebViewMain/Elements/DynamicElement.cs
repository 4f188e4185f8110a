/*
 * Names the parts of a dynamic element's control container. Every ID except DynamicElementID is
 * ControlContainerID followed by an underscore suffix, so DHControlContainer plus _Border gives
 * DHControlContainer_Border. Because these are constant expressions, changing ControlContainerID
 * renames all of the derived IDs together.
 */
namespace Valrotia.DataHubWebView.Literals.UI.DataHubWebViewMain.Elements
{
    /// <summary>
    /// Literals corresponding to Silverlight object names in control assemblies like StandardSilverlight.dll.
    /// </summary>
    public static class DynamicElement
    {
        /// <summary>
        /// DynamicElementID stands apart from the container names and is not combined with
        /// ControlContainerID.
        /// </summary>
        public const string DynamicElementID = "DynamicElement";
        public const string ControlContainerID = "DHControlContainer";
        public const string ControlContainerBorderID = ControlContainerID + "_Border";
        public const string ControlContainerInnerBorderID = ControlContainerID + "_InnerBorder";
        public const string ControlContainerGridID = ControlContainerID + "_Grid";
        public const string ControlContainerBackgroundBorderID = ControlContainerID + "_BackgroundBorder";
        public const string ControlContainerImageID = ControlContainerID + "_Image";
        public const string ControlContainerRotationMediatorID = ControlContainerID + "_RotationMediator";
        public const string ControlContainerBackgroundImageFlipMediatorID = ControlContainerID + "_BackgroundImageFlipMediator";
        public const string ControlContainerFlipMediatorID = ControlContainerID + "_FlipMediator";
        /// <summary>
        /// The storyboard and animation IDs follow the same pattern, giving
        /// DHControlContainer_ContentRotationStoryboard and
        /// DHControlContainer_ContentRotationDoubleAnimation.
        /// </summary>
        public const string ControlContainerContentRotationStoryboardID = ControlContainerID + "_ContentRotationStoryboard";
        public const string ControlContainerContentRotationDoubleAnimationID = ControlContainerID + "_ContentRotationDoubleAnimation";

        // for name->object retrieval in script
        public const string ControlContainerContentID = ControlContainerID + "_Content";
    }
}
