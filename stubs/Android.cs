// Stand-in for the Android platform (Xamarin.Android) that the game runs on: the activity, the
// context, the layout that holds the banner, and MonoGame's Game.Activity, which MonoGame's
// Android platform has and DesktopGL has not. A view added to or removed from a FrameLayout
// writes one line to standard output.
using Android.App;
using Android.Views;
using System;
using System.Collections.Generic;

namespace Android.Content
{
    public class Context
    {
    }
}

namespace Android.App
{
    public class Activity : Android.Content.Context
    {
    }
}

namespace Android.OS { }
namespace Android.Runtime { }
namespace Android.Util { }
namespace Plugin.CurrentActivity { }

namespace Android.Views
{
    [Flags]
    public enum GravityFlags
    {
        CenterHorizontal = 1,
        Bottom = 80
    }

    public class View
    {
        public View(Android.Content.Context context)
        {
        }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }
    }

    public class ViewGroup : View
    {
        private readonly List<View> _children = new List<View>();

        public ViewGroup(Android.Content.Context context)
            : base(context)
        {
        }

        public void AddView(View view)
        {
            if (_children.Contains(view))
            {
                throw new InvalidOperationException("The specified child already has a parent.");
            }

            _children.Add(view);
            Console.WriteLine($"Layout: {view.GetType().Name} added");
        }

        public void RemoveView(View view)
        {
            if (_children.Remove(view))
            {
                Console.WriteLine($"Layout: {view.GetType().Name} removed");
            }
        }

        public class LayoutParams
        {
            public const int WrapContent = -2;
        }
    }
}

namespace Android.Widget
{
    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Android.Content.Context context)
            : base(context)
        {
        }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height, GravityFlags gravity)
            {
            }
        }
    }
}

namespace Microsoft.Xna.Framework
{
    public static class GameActivityExtension
    {
        private static readonly Activity _activity = new Activity();

        extension(Game)
        {
            public static Activity Activity => _activity;
        }
    }
}
