/*
 * Gives each subclass its own WPF attached property named "Value", registered against its closed
 * generic base, plus a static singleton Instance built through the new() constraint. Static
 * members of a generic class exist once per closed type, so the five subclasses below never share
 * a property or an instance. When the value changes on any element, the static callback passes the
 * change to that singleton.
 */
using RaldaVio.Backend.Avatar;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace RaldaVio.Launcher.AttachedProperties
{
	public abstract class BaseAttachedProperty<Parent, Property>
		where Parent : BaseAttachedProperty<Parent, Property>, new()
	{
		public static Parent Instance { get; private set; } = new Parent();

		public static readonly DependencyProperty ValueProperty =
			  DependencyProperty.RegisterAttached("Value", typeof(Property), typeof(BaseAttachedProperty<Parent, Property>), new UIPropertyMetadata(new PropertyChangedCallback(OnValuePropertyChanged)));

		private static void OnValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// The virtual OnValueChanged hook runs before any ValueChanged subscribers. The event
			// starts with an empty handler, so invoking it never needs a null check.
			Instance.OnValueChanged(d, e);
			Instance.ValueChanged(d, e);
		}

		public static Property GetValue(DependencyObject d) => (Property)d.GetValue(ValueProperty);

		public static void SetValue(DependencyObject d, Property value) => d.SetValue(ValueProperty, value);

		public event Action<DependencyObject, DependencyPropertyChangedEventArgs> ValueChanged = (sender, e) => { };
		public virtual void OnValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) { }
	}

	public class ColorBrushProperty : BaseAttachedProperty<ColorBrushProperty, SolidColorBrush>
	{
	}
	public class GenderTypeProperty : BaseAttachedProperty<GenderTypeProperty, AvatarGenderType>
	{
	}
	public class ImageButtonProperty : BaseAttachedProperty<ImageButtonProperty, BitmapImage>
	{
	}
	public class IsBusyProperty : BaseAttachedProperty<IsBusyProperty, bool>
	{
	}
	public class IsOpenViewProperty : BaseAttachedProperty<IsOpenViewProperty, bool>
	{
	}
}
