using System.Windows.Media;


namespace Valrotia.Helper
{
    /// <summary>
    /// TransformGroup extensions to be easier to work with Composite Transform object.
    /// </summary>
    public static class CompositeTransformExtensions
    {

        /// <summary>
        /// Initialize the TransformGroup object as CompositeTransform object.
        /// </summary>
        /// <param name="transform">The TransformGroup object</param>
        public static void InitializeAsCompositeTransform(this TransformGroup transform)
        {
            // Removing any existing children first means each lookup by type below finds exactly
            // these four. WPF applies a group's children in collection order, so points are
            // scaled, then skewed, then rotated, then moved. Keep this order: because the
            // translation comes last, its offset is not scaled or rotated. For example, ScaleX 2
            // with X 10 moves the element by 10 units, not 20.
            transform.Children.Clear();
            transform.Children.Add(new ScaleTransform());
            transform.Children.Add(new SkewTransform());
            transform.Children.Add(new RotateTransform());
            transform.Children.Add(new TranslateTransform());
        }
        /// <summary>
        /// A new TransformGroup set up as an identity composite transform (the WPF form of
        /// Silverlight's new CompositeTransform()).
        /// </summary>
        public static TransformGroup CreateCompositeTransform()
        {
            TransformGroup transform = new TransformGroup();
            transform.InitializeAsCompositeTransform();
            return transform;
        }
        /// <summary>
        /// Returns the first child whose type is T or derives from T, or null when there is none,
        /// since T is a class. If the group holds two transforms of the same type, only the first
        /// is ever read or changed through these helpers.
        /// </summary>
        public static T GetChildTransform<T>(this TransformGroup transform) where T : Transform
        {

            foreach (var child in transform.Children)
            {
                // A plain type test also matches subclasses, so asking for Transform returns
                // whatever child comes first.
                if (child is T)
                    return child as T;
            }

            return default(T);
        }
        /// <summary>
        /// Gets the Skew Transform object if exist. Null will be returned is not exist.
        /// </summary>
        /// <param name="transform">The TransformGroup object</param>
        /// <returns>SkewTransform object</returns>
        public static SkewTransform GetSkewTransform(this TransformGroup transform)
        {
            return GetChildTransform<SkewTransform>(transform);
        }


        /// <summary>
        /// Gets the Rotate Transform object if exist. Null will be returned is not exist.
        /// </summary>
        /// <param name="transform">The TransformGroup object</param>
        /// <returns>RotateTransform object</returns>
        public static RotateTransform GetRotateTransform(this TransformGroup transform)
        {
            return GetChildTransform<RotateTransform>(transform);
        }
        /// <summary>
        /// Gets the Translate Transform object if exist. Null will be returned is not exist.
        /// </summary>
        /// <param name="transform">The TransformGroup object</param>
        /// <returns>TranslateTransform object</returns>
        public static TranslateTransform GetTranslateTransform(this TransformGroup transform)
        {
            return GetChildTransform<TranslateTransform>(transform);
        }
        /// <summary>
        /// Gets the Scale Transform object if exist. Null will be returned is not exist.
        /// </summary>
        /// <param name="transform">The TransformGroup object</param>
        /// <returns>ScaleTransform object</returns>
        public static ScaleTransform GetScaleTransform(this TransformGroup transform)
        {
            return GetChildTransform<ScaleTransform>(transform);
        }


        /// <summary>
        /// Gets the Angle X of Skew transform. 0 will be returned if the Skew transform is not exist.
        /// </summary>
        /// <param name="transform">The TransformGroup object</param>
        public static double GetSkewAngleX(this TransformGroup transform)
        {
            // Calling any of these helpers on a null group throws, because the lookup reads its
            // Children.
            var skew = GetSkewTransform(transform);
            if (skew != null)
                return skew.AngleX;

            // 0 is returned both when the skew child is missing and when its angle really is 0;
            // callers cannot tell the two apart.
            return 0;
        }
        /// <summary>
        /// Gets the Angle Y of Skew transform. 0 will be returned if the Skew transform is not exist.
        /// </summary>
        /// <param name="transform">The TransformGroup object</param>
        public static double GetSkewAngleY(this TransformGroup transform)
        {
            var skew = GetSkewTransform(transform);
            if (skew != null)
                return skew.AngleY;

            return 0;
        }
        /// <summary>
        /// Gets the Scale X of Scale transform. 0 will be returned if the Scale transform is not exist.
        /// </summary>
        /// <param name="transform">The TransformGroup object</param>
        public static double GetScaleX(this TransformGroup transform)
        {
            var scale = GetScaleTransform(transform);
            if (scale != null)
                return scale.ScaleX;

            // A missing scale transform reads as 0 here, while a new ScaleTransform reads 1. So 0
            // from this getter does not mean the element is unscaled.
            return 0;
        }
        /// <summary>
        /// Gets the Scale Y of Scale transform. 0 will be returned if the Scale transform is not exist.
        /// </summary>
        /// <param name="transform">The TransformGroup object</param>
        public static double GetScaleY(this TransformGroup transform)
        {
            var scale = GetScaleTransform(transform);
            if (scale != null)
                return scale.ScaleY;

            return 0;
        }
        /// <summary>
        /// Gets the Translate X of Translate transform. 0 will be returned if the Translate transform is not exist.
        /// </summary>
        /// <param name="transform">The TransformGroup object</param>
        public static double GetTranslateX(this TransformGroup transform)
        {
            var translate = GetTranslateTransform(transform);
            if (translate != null)
                return translate.X;

            return 0;
        }
        /// <summary>
        /// Gets the TranslateTransform Y of Translate transform. 0 will be returned if the Translate transform is not exist.
        /// </summary>
        /// <param name="transform">The TransformGroup object</param>
        public static double GetTranslateY(this TransformGroup transform)
        {
            var translate = GetTranslateTransform(transform);
            if (translate != null)
                return translate.Y;

            return 0;
        }
        /// <summary>
        /// Gets the Angle of Rotate transform. 0 will be returned if the Rotate transform is not exist.
        /// </summary>
        /// <param name="transform">The TransformGroup object</param>
        public static double GetRotateAngle(this TransformGroup transform)
        {
            var rotate = GetRotateTransform(transform);
            if (rotate != null)
                return rotate.Angle;

            return 0;
        }


        /// <summary>
        /// Sets the Angle X of Skew transform.
        /// </summary>
        /// <param name="transform">The TransformGroup object</param>
        /// <param name="value">The new value</param>
        public static void SetSkewAngleX(this TransformGroup transform, double value)
        {
            // Every setter does nothing when the matching child is missing, with no error. On a
            // group built without InitializeAsCompositeTransform, values can be lost silently.
            // Setting a property on a frozen transform throws, as with any frozen WPF Freezable.
            var skew = GetSkewTransform(transform);
            if (skew != null)
                skew.AngleX = value;
        }
        /// <summary>
        /// Sets the Angle Y of Skew transform.
        /// </summary>
        /// <param name="transform">The TransformGroup object</param>
        /// <param name="value">The new value</param>
        public static void SGetSkewAngleY(this TransformGroup transform, double value)
        {
            // Despite its name, this sets AngleY; it reads nothing.
            var skew = GetSkewTransform(transform);
            if (skew != null)
                skew.AngleY = value;
        }
        /// <summary>
        /// Sets the ScaleX of Scale transform.
        /// </summary>
        /// <param name="transform">The TransformGroup object</param>
        /// <param name="value">The new value</param>
        public static void SetScaleX(this TransformGroup transform, double value)
        {
            // Scale values go straight through unchecked, so 0 collapses the element and a
            // negative value mirrors it.
            var scale = GetScaleTransform(transform);
            if (scale != null)
                scale.ScaleX = value;
        }
        /// <summary>
        /// Sets the ScaleY of Scale transform.
        /// </summary>
        /// <param name="transform">The TransformGroup object</param>
        /// <param name="value">The new value</param>
        public static void SetScaleY(this TransformGroup transform, double value)
        {
            var scale = GetScaleTransform(transform);
            if (scale != null)
                scale.ScaleY = value;
        }
        /// <summary>
        /// Sets the TranslateX of Translate transform.
        /// </summary>
        /// <param name="transform">The TransformGroup object</param>
        /// <param name="value">The new value</param>
        public static void SetTranslateX(this TransformGroup transform, double value)
        {
            var translate = GetTranslateTransform(transform);
            if (translate != null)
                translate.X = value;
        }
        /// <summary>
        /// Sets the Translate Y of Translate transform.
        /// </summary>
        /// <param name="transform">The TransformGroup object</param>
        /// <param name="value">The new value</param>
        public static void SetTranslateY(this TransformGroup transform, double value)
        {
            var translate = GetTranslateTransform(transform);
            if (translate != null)
                translate.Y = value;
        }
        /// <summary>
        /// Sets the Angle of Rotate transform.
        /// </summary>
        /// <param name="transform">The TransformGroup object</param>
        /// <param name="value">The new value</param>
        public static void SetRotateAngle(this TransformGroup transform, double value)
        {
            var rotate = GetRotateTransform(transform);
            if (rotate != null)
                rotate.Angle = value;
        }
    }
}
