// Stand-in for Xamarin.Forms.Platform.Android: FormsAppCompatActivity, renderers as ExportRenderer picks them, ButtonRenderer.
using Android.Content;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        /// <summary>Shows the application: sends it Start, then Appearing to its visible pages, on the main thread.</summary>
        protected void LoadApplication(Application application) => PageTracker.Load(application);
    }

    public interface IVisualElementRenderer : IRegisterable
    {
        VisualElement Element { get; }
        void SetElement(VisualElement element);
    }

    public static class Platform
    {
        /// <summary>The renderer registered for the element's type (ExportRenderer), given the element; null when none is.</summary>
        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, Context context)
        {
            var renderer = Internals.Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element, context);
            renderer?.SetElement(element);
            return renderer;
        }
    }

    public class ElementChangedEventArgs<TElement> : System.EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement) { OldElement = oldElement; NewElement = newElement; }
        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public class ButtonRenderer : IVisualElementRenderer
    {
        public ButtonRenderer(Context context) { Context = context; }

        protected Context Context { get; }
        public Button Element { get; private set; }
        /// <summary>The native button.</summary>
        public global::Android.Widget.Button Control { get; private set; }
        VisualElement IVisualElementRenderer.Element => Element;

        public void SetElement(VisualElement element)
        {
            var old = Element;
            Element = (Button)element;
            OnElementChanged(new ElementChangedEventArgs<Button>(old, Element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            if (e.NewElement == null)
                return;
            Control = Control ?? new global::Android.Widget.Button(Context);
            Control.Text = e.NewElement.Text;
        }
    }
}
