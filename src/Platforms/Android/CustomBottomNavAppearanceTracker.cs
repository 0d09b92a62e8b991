using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Google.Android.Material.BottomNavigation;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Platform.Compatibility;
using Typeface = Android.Graphics.Typeface; // برای اطمینان از تداخل نداشتن
using View = Android.Views.View;

namespace RALMEBEX.App.Platforms.Android;

public class CustomBottomNavAppearanceTracker : ShellBottomNavViewAppearanceTracker
{
    public CustomBottomNavAppearanceTracker(IShellContext shellContext, ShellItem shellItem) : base(shellContext, shellItem)
    {
    }

    public override void SetAppearance(BottomNavigationView bottomView, IShellAppearanceElement appearance)
    {
        // فراخوانی کلاس پایه برای پشتیبانی از رنگ‌های تنظیم شده در خود MAUI
        base.SetAppearance(bottomView, appearance);

        // اعمال کاستومایز شخصی
        ApplyCustomStyle(bottomView);
    }

    // ریست باید مجدد بازنشانی شود چون آپشن‌ها ممکن است تغییر یابند
    public override void ResetAppearance(BottomNavigationView bottomView)
    {
        base.ResetAppearance(bottomView);
        ApplyCustomStyle(bottomView);
    }

    void ApplyCustomStyle(BottomNavigationView bottomView)
    {
        float density = bottomView.Context.Resources.DisplayMetrics.Density;
        int marginBottom = (int)(16 * density); // حاشیه پایین
        
        // ۱. اعمال حاشیه پایین
        if (bottomView.LayoutParameters is ViewGroup.MarginLayoutParams p)
        {
            p.BottomMargin = marginBottom;
            bottomView.LayoutParameters = p;
        }

        // ۲. اعمال بک‌گراند و سایه (ساخته شده با Android API)
        GradientDrawable gd = new();
        gd.SetShape(ShapeType.Rectangle);
        gd.SetColor(ColorStateList.ValueOf(global::Android.Graphics.Color.White)); // و رنگ پس‌زمینه سفید
        
        bottomView.Background = gd; 
        bottomView.Elevation = 8 * density; // اعمال سایه به صورت مدرن اندروید 

        // ۳. اعمال فونت فارسی مخصوص
        Typeface iranYekan = Typeface.CreateFromAsset(bottomView.Context.Assets, "fonts/IRANYekanXFaNum-Regular.ttf");
        
        for (int i = 0; i < bottomView.ChildCount; i++)
        {
            View? menuView = bottomView.GetChildAt(i); // ViewGroup آیتم‌های اصلی 
            if (menuView is ViewGroup viewGroup)
            {
                for (int j = 0; j < viewGroup.ChildCount; j++)
                {
                    View? item = viewGroup.GetChildAt(j);
                    if (item is ViewGroup itemGroup)
                    {
                        for (int k = 0; k < itemGroup.ChildCount; k++)
                        {
                            var childView = itemGroup.GetChildAt(k);
                            if (childView is TextView textView)
                            {
                                // روی متن اعمال می‌کنیم زیرا در Bottom Nav اندروید, تکست ویو جدا دارد
                                textView.Typeface = iranYekan;
                            }
                        }
                    }
                }
            }
        }
    }
}
