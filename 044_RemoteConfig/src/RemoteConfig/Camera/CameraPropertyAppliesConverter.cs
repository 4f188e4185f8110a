/*
 * Reports whether a camera property applies to the selected camera type by testing the property's
 * camera-type flags against the selected value.
 */
using Valrotia.NancyApi.Model;
using System;
using System.Globalization;
using System.Windows.Data;

namespace RemoteConfig.Camera
{
    public class CameraPropertyAppliesConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            var selectedType = (int)value[0];
            var cameraProperty = value[1] as CameraProperty;
            // A bitwise AND of the two flag sets: CameraTypes 5 (binary 101) with selectedType 4
            // gives 4, so true; with selectedType 2 it gives 0, so false.
            var applies = (cameraProperty.CameraTypes & selectedType) != 0;
            return applies;
        }
        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }
    public class CameraTypeIsValueConverter : IntegerEnumIsValueConverter<CameraType,BoolFalse>
    {

    }
}
