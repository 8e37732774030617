/*
 * Lets XAML attach an ICommand to an element's mouse-up or mouse-down event through two attached
 * properties. Setting either property subscribes a shared static handler to that element's event.
 * When the event fires, the handler reads the command stored on that element at that moment and
 * executes it with the MouseButtonEventArgs as its parameter, so a replaced command takes effect
 * on the next click without resubscribing.
 */
using System.Windows;
using System.Windows.Input;

namespace RaldaVio.Launcher.Models.Helpers
{
	public class MouseEventHelper
	{

		#region MouseUp

		/// <summary>
		/// There is no default value, so the property starts as null and the handler is attached
		/// only when a value is first set.
		/// </summary>
		public static readonly DependencyProperty MouseUpCommandProperty = 
			DependencyProperty.RegisterAttached("MouseUpCommand", typeof(ICommand), 
				typeof(MouseEventHelper), new FrameworkPropertyMetadata(MouseUpCommandChanged));

		/// <summary>
		/// The handler is added once, however often the value changes.
		/// </summary>
		private static void MouseUpCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// The cast throws InvalidCastException if the property is set on something that is not
			// a FrameworkElement.
			var element = (FrameworkElement)d;
			// Removing a handler that was never subscribed does nothing, so on the first change
			// only the add has an effect.
			element.MouseUp -= element_MouseUp;
			element.MouseUp += element_MouseUp;
		}

		private static void element_MouseUp(object sender, MouseButtonEventArgs e)
		{
			var element = (FrameworkElement)sender;
			var mouseUpCommand = GetMouseUpCommand(element);
			// CanExecute is not checked. If the value is set back to null the handler stays
			// attached, and ?. skips the call.
			mouseUpCommand?.Execute(e);
		}

		public static void SetMouseUpCommand(UIElement element, ICommand value)
		{
			element.SetValue(MouseUpCommandProperty, value);
		}

		public static ICommand GetMouseUpCommand(UIElement element)
		{
			return (ICommand)element.GetValue(MouseUpCommandProperty);
		}

		#endregion


		#region MouseDown

		public static readonly DependencyProperty MouseDownCommandProperty =
			DependencyProperty.RegisterAttached("MouseDownCommand", typeof(ICommand),
				typeof(MouseEventHelper), new FrameworkPropertyMetadata(MouseDownCommandChanged));

		private static void MouseDownCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var element = (FrameworkElement)d;
			element.MouseDown -= element_MouseDown;
			element.MouseDown += element_MouseDown;
		}

		private static void element_MouseDown(object sender, MouseButtonEventArgs e)
		{
			var element = (FrameworkElement)sender;
			var mouseDownCommand = GetMouseDownCommand(element);
			// LeftButton reports the state of the left button, not which button raised the event,
			// so any button press runs the command while the left button is held.
			if (e.LeftButton == MouseButtonState.Pressed)
				mouseDownCommand?.Execute(e);
		}

		public static void SetMouseDownCommand(UIElement element, ICommand value)
		{
			element.SetValue(MouseDownCommandProperty, value);
		}

		public static ICommand GetMouseDownCommand(UIElement element)
		{
			return (ICommand)element.GetValue(MouseDownCommandProperty);
		}

		#endregion

	}
}
