/*
 * Draws a circular context menu as a full-size view: a black ring centred on the screen, with one
 * round bubble per menu item placed on that ring and labelled with the item's image or with text
 * fitted to the bubble. Show attaches the view to a RelativeLayout and scales it in. Taps are
 * matched against circular hit areas that OnDraw rebuilds on each pass, so the touch handler
 * relies on the last drawing for item order. An item with a sub-menu hides this view, shows the
 * sub-menu in the same parent and listens to it: a return tap there shows this menu again, and any
 * other execution closes it and is passed on through OnMenuExecuted. Initialize puts a built-in
 * return item at index 0, and tapping it closes the menu with animation.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

using log4net;

using ALRINOR.Zeno.AppCore;
using ALRINOR.SystemUtilities;

namespace ALRINOR.Zeno.Framework
{
    #region ContextMenuView
    /// <summary>
    /// Implements the menu contract and its events together; the nested ReturnContextMenuItem calls
    /// the private CloseMenu and raises OnMenuExecuted on the instance it is given.
    /// </summary>
    public class ContextMenuView : View, IContextMenu, IContextMenuEvents
    {
        #region Member Variables
        private static readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Layout the menu is attached to, or null while detached. Show adds the view only when
        /// this is null, and CloseMenu clears it after removing the view, so a later Show attaches
        /// again.
        /// </summary>
        private        ViewGroup                         m_viewParent                         = null;
        /// <summary>
        /// Items in drawing order. Initialize puts the return item at index 0, and its background
        /// colours also serve as the fallback for items that have none of their own.
        /// </summary>
        private        List<IContextMenuItem>            m_listMenuItems                      = null;
        /// <summary>
        /// Sub-menu currently shown in place of this one; its OnMenuExecuted is watched until it
        /// reports back, and then the handler is detached.
        /// </summary>
        private        IContextMenu                      m_ChildContextMenu                   = null;
        private        ScaleAnimation                    m_ContextMenuAnimation               = null;
        private        DisplayMetrics                    m_dm                                 = null;
        /// <summary>
        /// Ring diameter in pixels, c_iCircleDiameter dp times density. Bubbles sit on this ring,
        /// so it also sets their distance from the centre.
        /// </summary>
        private        int                               m_iCircleDiameter                    = 0;
        private        int                               m_iCircleWidth                       = 0;
        private        int                               m_nAnimationDuration                 = 0;
        private        Paint                             m_paintCircle                        = null;
        private        Paint                             m_paintText                          = null;
        private        float                             m_fTextBaseSize                      = 0;
        private        float                             m_fTextBaseSizeMin                   = 0;
        /// <summary>
        /// Largest text diagonal allowed inside a bubble, in pixels: the bubble diameter minus
        /// c_iBubbleMargin, in dp times density.
        /// </summary>
        private        float                             m_fBubbleTextDiameter                = 0;
        private        int                               m_iBubbleDiameter                    = 0;
        /// <summary>
        /// Subtracted from the vertical centre, so the ring, the bubbles and the outside-tap
        /// rectangle all move up by the status bar height.
        /// </summary>
        private        int                               m_nStatusbarHeight                   = 0;
        private        Paint                             m_paintBubble                        = null;
        private        RectF                             m_rectCircle                         = null;
        /// <summary>
        /// Hit areas, one per drawn bubble in item order, so index i here matches
        /// m_listMenuItems[i]; the list is replaced on every OnDraw.
        /// </summary>
        private        List<TouchSurface>                m_listTouchSurfaces                  = null;
        private string                                   m_name                               = null;

        /// <summary>
        /// Sizes in dp, turned into pixels in Initialize by multiplying by the display density; for
        /// example, density 2 gives a 400 px ring, 180 px bubbles and a 140 px text box.
        /// </summary>
        private        int                               c_iCircleWidth                       = 2;
        private        int                               c_iCircleDiameter                    = 200;
        private        int                               c_iBubbleDiameter                    = 90;
        private        int                               c_iTextBaseSize                      = 16;
        private        int                               c_iTextBaseSizeMin                   = 13;
        private        int                               c_iBubbleMargin                      = 20;
        /// <summary>
        /// Longest press, in milliseconds (MotionEvent times are in ms), that still counts as a
        /// tap.
        /// </summary>
        private        int                               c_iTimeThreshold                     = 300;
        #endregion
        /// <summary>
        /// Each constructor runs Initialize, which casts Context to Activity to read the display
        /// metrics, so the view has to be created with an Activity context.
        /// </summary>
        public ContextMenuView (Context context) : base (context)
        {
            Initialize ();
        }

        public ContextMenuView (Context context, IAttributeSet attrs) : base (context, attrs)
        {
            Initialize ();
        }

        public ContextMenuView (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle)
        {
            Initialize ();
        }
        protected override void OnDraw (Canvas canvas)
        {
            try
            {
                base.OnDraw (canvas);
    
                // draw circle
                canvas.DrawOval (m_rectCircle, m_paintCircle);
    
                // draw buttons
                double dblAngle = 0.0;
                // A new list on each pass. DrawBubble appends one hit area per item, which keeps
                // its indexes aligned with the item list.
                m_listTouchSurfaces = new List<TouchSurface> ();
    
                // rotate Buttons - FIRST top then sequentially counterclockwise
                PointF center = new PointF (m_dm.WidthPixels / 2, m_dm.HeightPixels / 2 - m_nStatusbarHeight);
                for (int i = 0; i < m_listMenuItems.Count; i++)
                {
                    // Angles run 0, -2π/n, -4π/n and so on. With four items, DrawBubble places
                    // index 0 left of centre, 1 above, 2 to the right and 3 below, because screen
                    // y grows downward.
                    dblAngle = 0 - i * 2.0 * Math.PI / m_listMenuItems.Count;
                    DrawBubble (canvas, center, dblAngle, i);
                }
            }
            catch (Exception ex)
            {
                // Drawing errors are logged and swallowed, so a failing item leaves the later
                // bubbles undrawn instead of crashing the view.
                log.Error (ex);
            }
        }
        
        /// <summary>
        /// Called when a touch screen motion event occurs.
        /// </summary>
        /// <returns><c>true</c>, if touch event was handled, <c>false</c> otherwise.</returns>
        /// <param name="e">Touch event descibing an event from the touch screen.</param>
        public override bool OnTouchEvent (MotionEvent e)
        {
            try
            {
                // Claiming the down event makes Android deliver the matching up event to this
                // view.
                if (e.ActionMasked == MotionEventActions.Down)
                {
                    return true;
                }

                // Only an up event whose press lasted less than c_iTimeThreshold counts as a tap;
                // moves and longer presses fall through to the base handler.
                if (e.ActionMasked == MotionEventActions.Up && e.EventTime - e.DownTime < c_iTimeThreshold)
                {
                    float       fX      = e.GetX ();
                    float       fY      = e.GetY ();
                    IContextMenuItem    itemMenu;
                    
                    // Test wether a menu item was selected
                    for (int i = 0; i < m_listTouchSurfaces.Count; i++)
                    {
                        // Items are looked up by the same index as the hit areas from the last
                        // OnDraw.
                        itemMenu = m_listMenuItems[i];
                        if (m_listTouchSurfaces[i].IsInside (new Point ((int)fX, (int)fY)))
                        {
                            // Sub-menus are checked first. This view is hidden but stays in the
                            // parent, the child is shown in that same parent, and the subscription
                            // lets ContextMenuView_OnMenuItemExecuted bring this menu back or
                            // close it.
                            if (itemMenu.SubMenu != null)
                            {
                                HideMenu ();
                                m_ChildContextMenu          = itemMenu.SubMenu;
                                ((IContextMenuEvents)m_ChildContextMenu).OnMenuExecuted   += ContextMenuView_OnMenuItemExecuted;
                                m_ChildContextMenu.Show (m_viewParent, m_nAnimationDuration);
                            }
                            else if (itemMenu is ReturnContextMenuItem)
                            {
                                // The return item closes this menu itself, with animation, and
                                // raises OnMenuExecuted, so nothing more is done here.
                                itemMenu.OnClick ();
                            }
                            else if (itemMenu.IsClickable ())
                            {
                                // A plain clickable item removes the menu at once, then runs its
                                // action and reports it; a subscriber's exception is logged so it
                                // cannot escape the touch handler.
                                CloseMenu (false);

                                itemMenu.OnClick ();
                                if (OnMenuExecuted != null)
                                {
                                    try
                                    {
                                        OnMenuExecuted (itemMenu);
                                    }
                                    catch (Exception ex)
                                    {
                                        log.Error (ex);
                                    }
                                }
                            }

                            // Any hit consumes the tap, including a hit on a non-clickable item,
                            // which does nothing.
                            return true;
                        }
                    }

                    // Test wether the click was outside the circle
                    if (fX < m_rectCircle.Left ||
                        fX > m_rectCircle.Right ||
                        fY < m_rectCircle.Top ||
                        fY > m_rectCircle.Bottom)
                    {
                        // Reached only for taps beyond the ring's bounding square, so taps in the
                        // corners of that square do not close the menu. The menu closes without
                        // animation.
                        CloseMenu (false);
                        return true;
                    }

                    // A tap inside the square that lands on no bubble is left unhandled.
                    return false;
                }
            }
            catch (Exception ex)
            {
                log.Error (ex);
            }

            // Reached for every other action and after any exception.
            return base.OnTouchEvent (e);
        }
        #region Private Methods
        /// <summary>
        /// Inital setup of object and member variables
        /// </summary>
        private void Initialize ()
        {
            // Density and screen size drive every pixel value below, so this has to run before
            // anything is drawn.
            m_dm    = new DisplayMetrics ();
            ((Activity)Context).WindowManager.DefaultDisplay.GetMetrics (m_dm);

            m_iCircleDiameter = (int)(m_dm.Density * c_iCircleDiameter);
            m_iCircleWidth    = (int)(m_dm.Density * c_iCircleWidth);

            m_paintCircle               = new Paint (PaintFlags.AntiAlias);
            m_paintCircle.SetStyle (Paint.Style.Stroke);
            m_paintCircle.Color         = Color.Black;
            m_paintCircle.StrokeWidth   = m_iCircleWidth;

            m_iBubbleDiameter           = (int)(m_dm.Density * c_iBubbleDiameter);
            m_paintBubble               = new Paint (PaintFlags.AntiAlias);
            m_paintBubble.SetStyle (Paint.Style.FillAndStroke);
            m_paintBubble.StrokeWidth   = m_iCircleWidth;
            m_paintBubble.Color         = Color.Black;

            // Text size is kept between these two limits: DrawBubble measures each label at the
            // minimum and scales it up to at most the base size.
            m_fTextBaseSize             = m_dm.Density * c_iTextBaseSize;
            m_fTextBaseSizeMin          = m_dm.Density * c_iTextBaseSizeMin;
            m_paintText                 = new Paint (PaintFlags.AntiAlias);
            m_paintText.Color           = Color.White;
            m_paintText.TextSize        = m_fTextBaseSize;
            m_paintText.SetTypeface (Typeface.DefaultBold);
            m_fBubbleTextDiameter       = m_dm.Density * (c_iBubbleDiameter - c_iBubbleMargin);

            if (m_listMenuItems == null)
            {
                m_listMenuItems = new List<IContextMenuItem> ();
            }
            m_listMenuItems.Clear ();

            // The return item goes in at index 0 with black background colours. Clear and
            // RemoveItem(IContextMenuItem) keep it, and its colours are used for items that have
            // none.
            ReturnContextMenuItem itemReturn    = new ReturnContextMenuItem (this);
            itemReturn.BackgroundColors         = new Color[] {Color.Black, Color.Black};
            m_listMenuItems.Add (itemReturn);

            m_nStatusbarHeight = SysUtil.GetStatusBarHeight (Resources);
            // Bounding rectangle of the ring, centred on the screen and raised by the status bar.
            // For example, 1080×1920 px at density 2 with a 48 px bar gives (340, 712)–(740,
            // 1112); OnDraw uses the same centre.
            int l = (m_dm.WidthPixels  - m_iCircleDiameter) / 2;
            int r = (m_dm.WidthPixels  + m_iCircleDiameter) / 2;
            int t = (m_dm.HeightPixels - m_iCircleDiameter) / 2 - m_nStatusbarHeight;
            int b = (m_dm.HeightPixels + m_iCircleDiameter) / 2 - m_nStatusbarHeight;
            m_rectCircle = new RectF (l, t, r, b);
        }

        private void HideMenu ()
        {
            // Scales the view from full size to nothing around the parent's centre and then makes
            // it invisible. Unlike CloseMenu, it leaves the view in the parent so Show can reuse
            // it.
            m_ContextMenuAnimation = new ScaleAnimation (1.0f, 0.0f, 1.0f, 0.0f, m_viewParent.MeasuredWidth / 2, m_viewParent.MeasuredHeight / 2);
            m_ContextMenuAnimation.Duration = m_nAnimationDuration;
            StartAnimation ((Animation)m_ContextMenuAnimation);
            m_ContextMenuAnimation.AnimationEnd += (sender, e) =>
            {
                Visibility = ViewStates.Invisible;
            };
        }

        /// <summary>
        /// Detaches the menu and raises OnMenuClosed. With bAnimated, the view is removed from the
        /// parent only when the shrink animation ends.
        /// </summary>
        private void CloseMenu (bool bAnimated)
        {
            if (!bAnimated)
            {
                // The view is removed at once, and clearing m_viewParent lets a later Show add it
                // again.
                if (m_viewParent != null)
                {
                    m_viewParent.RemoveView (this);
                    m_viewParent = null;
                }
            }
            else
            {
                m_ContextMenuAnimation = new ScaleAnimation (1.0f, 0.0f, 1.0f, 0.0f, m_viewParent.MeasuredWidth / 2, m_viewParent.MeasuredHeight / 2);
                m_ContextMenuAnimation.Duration = m_nAnimationDuration;
                StartAnimation ((Animation)m_ContextMenuAnimation);
                m_ContextMenuAnimation.AnimationEnd += (sender, e) =>
                {
                    // Checked again because the parent may already have been cleared before the
                    // animation ends, for example by a non-animated close.
                    if (m_viewParent != null)
                    {
                        m_viewParent.RemoveView (this);
                        m_viewParent = null;
                    }
                };
            }

            // Set in both branches; in the animated case this happens right after the animation
            // starts.
            Visibility = ViewStates.Invisible;

            // Subscriber exceptions are logged rather than thrown back into the touch handler.
            if (OnMenuClosed != null)
            {
                try
                {
                    OnMenuClosed (this);
                }
                catch (Exception ex)
                {
                    log.Error (ex);
                }
            }
        }

        private void DrawBubble (Canvas canvas, PointF center, double angle, int index)
        {
            // Calculate cooridinates
            double x = center.X - m_iCircleDiameter * Math.Cos (angle) / 2.0;
            // Bubble centre on the ring, whose radius is m_iCircleDiameter/2. x uses minus cos and
            // y uses plus sin, so angle 0 is left of centre and -π/2 is above it.
            double y = center.Y + m_iCircleDiameter * Math.Sin (angle) / 2.0;
            // One hit circle per bubble, with a radius of half the bubble diameter, added in index
            // order.
            m_listTouchSurfaces.Add (new TouchSurface (new Point ((int)x, (int)y), m_iBubbleDiameter / 2));

            // Create canvas circle
            float left   = (float)(x - m_iBubbleDiameter / 2);
            float right  = (float)(x + m_iBubbleDiameter / 2);
            float top    = (float)(y - m_iBubbleDiameter / 2);
            float bottom = (float)(y + m_iBubbleDiameter / 2);
            RectF  rectCircle = new RectF (left, top, right, bottom);

            // Set background colors
            int[]                   intColors;
            IContextMenuItem    item = m_listMenuItems[index];
            // Non-clickable items are greyed out whatever their colours. Other items get white
            // text on their own gradient, or on item 0's colours when they have none.
            if (!item.IsClickable ())
            {
                m_paintText.Color       = Color.LightGray;
                intColors               = new int[] {(int)Color.DarkGray, (int)Color.DarkGray};
            }
            else
            {
                m_paintText.Color = Color.White;

                if (item.BackgroundColors == null)
                {
                    intColors = ColorsToInt (m_listMenuItems[0].BackgroundColors);
                }
                else
                {
                    intColors = ColorsToInt (item.BackgroundColors);
                }
            }
            // Vertical gradient from the bubble's top to its bottom. The shader stays on
            // m_paintBubble until the next bubble replaces it.
            Shader  shader      = new LinearGradient (left, top, left, bottom, intColors, null, Shader.TileMode.Clamp);
            m_paintBubble.SetShader (shader);

            // Draw canvas circle
            canvas.DrawOval (rectCircle, m_paintBubble);

            // See wether the bubble contains an image
            if (item.Image != null)
            {
                Bitmap  bitmap  = item.Image;

                // Centres the bitmap on the bubble without scaling it to the bubble size.
                float   xImage  = (float)(x - bitmap.Width  / 2);
                float   yImage  = (float)(y - bitmap.Height / 2);
                canvas.DrawBitmap (bitmap, xImage, yImage, m_paintBubble);
            }
            // Otherwise show text
            else if (item.Text != null)
            {
                // This text is used to get a first approximation of a reference text width
                string[] a_strWord = item.Text.Split (' ');
        
                Rect    rect        = new Rect ();
                string  strTest     = "abcdefghijklmnopqrstuvwxyz";
                
                // Every text bubble is measured at the minimum size first, because the shared
                // paint still holds whatever size the previous bubble left on it.
                m_paintText.TextSize = m_fTextBaseSizeMin;
                m_paintText.GetTextBounds (item.Text, 0, item.Text.Length, rect);
                // Diagonal of the text bounds. It is compared with the text box diameter so that
                // the whole text rectangle fits inside the round bubble.
                double dblCorner    = Math.Sqrt (Math.Pow (rect.Width (), 2.0) + Math.Pow (rect.Height (), 2.0));
                
                // Display text in one line
                float   xText;
                float   yText;
                // Text without a space stays on one line; anything with a space takes the two-line
                // branch.
                if (a_strWord.Length == 1)
                {
                    // String does not have to be shortened. Scale string and draw
                    if (dblCorner < m_fBubbleTextDiameter)
                    {
                        // Scale text to max bubble size
                        double  dblScale = m_fBubbleTextDiameter / dblCorner;
                        // Grows the text by the room that is left. For example, at density 2 with
                        // a 140 px box and a 70 px diagonal at 26 px, the scale is 2, giving 52
                        // px, which is capped to 32 px.
                        m_paintText.TextSize = (float)(m_fTextBaseSizeMin * dblScale);
                        if (m_paintText.TextSize > m_fTextBaseSize)
                        {
                            m_paintText.TextSize = m_fTextBaseSize;
                        }
                        // Re-measured at the final size so the text can be centred: x moves left
                        // by half the width and the baseline moves down by half the height.
                        m_paintText.GetTextBounds (item.Text, 0, item.Text.Length, rect);
        
                        xText = (float)(x - rect.Width () / 2);
                        yText = (float)(y + rect.Height () / 2);
                        canvas.DrawText (item.Text, xText, yText, m_paintText);
    
                        log.Debug ("Text: " + item.Text + " | size: " + m_paintText.TextSize);
                    }
                    // String is too long - shorten string. Scale text to min base size and string to bubble size
                    else
                    {
                        // Counts the characters that fit the chord of the text circle at the
                        // text's height, assuming equal character widths, minus one for the
                        // ellipsis. For example, box 140, height 20 and width 280 for 40
                        // characters gives √(19600−400)≈138.6, ×40/280≈19.8, so 19−1=18 characters
                        // plus '…'; the text stays at the minimum size.
                        int     intCharCount = (int)(Math.Sqrt (Math.Pow (m_fBubbleTextDiameter, 2.0) - Math.Pow (rect.Height (), 2.0)) * item.Text.Length / rect.Width ()) - 1;

                        StringBuilder   strb        = new StringBuilder ();
                        strb.Append(item.Text.Substring (0, intCharCount));
                        strb.Append ('\u2026');
        
                        m_paintText.GetTextBounds (strb.ToString (), 0, strb.Length, rect);
        
                        xText = (float)(x - rect.Width () / 2);
                        yText = (float)(y + rect.Height () / 2);
                        canvas.DrawText (strb.ToString (), xText, yText, m_paintText);
    
                        log.Debug ("Text: " + item.Text + " | size: " + m_paintText.TextSize);
                    }
                }
                // Display text in 2 lines
                else 
                {
                    // Get max char count of a 1.4 x 2 rectangle
                    m_paintText.GetTextBounds (strTest, 0, strTest.Length, rect);
                    // The alphabet serves as a sample line: its width and 2.2 times its height
                    // approximate two stacked lines, and that diagonal is compared with the box.
                    dblCorner   = Math.Sqrt (Math.Pow (rect.Width (), 2.0) + Math.Pow (rect.Height () * 2.2, 2.0));
                    // Equals the box diameter divided by the diagonal, so intCharCountMax is the
                    // number of sample characters that would fit on one line.
                    double  dblScale    = Math.Sqrt (Math.Pow (m_fBubbleTextDiameter, 2.0) / Math.Pow (dblCorner, 2.0));
    
                    int     intCharCountMax = (int)(dblScale * strTest.Length);
                    int     intWordIndex    = 0;
    
                    // Split into 2 lines
                    StringBuilder   str1        = new StringBuilder ();
                    int             intChar1    = 0;
                    StringBuilder   str2        = new StringBuilder ();
                    int             intChar2    = 0;
                    for (; intWordIndex < a_strWord.Length && intChar1 + intChar2 < a_strWord.Length; intWordIndex++)
                    {
                        if (str1.Length < intCharCountMax)
                        {
                            if (str1.Length > 0)
                            {
                                str1.Append (" ");
                            }
                            str1.Append (a_strWord[intWordIndex]);
                            intChar1++;
                        }
                        if (str2.Length < intCharCountMax && intChar1 + intChar2 < a_strWord.Length)
                        {
                            if (str2.Length > 0)
                            {
                                str2.Insert (0, " ");
                            }
                            str2.Insert (0, a_strWord[a_strWord.Length - intWordIndex - 1]);
                            intChar2++;
                        }
                    }
    
                    log.Debug ("Line1: " + str1.ToString() + " | Line2: " + str2);
    
                    Rect    rect1   = new Rect ();
                    m_paintText.GetTextBounds (str1.ToString(), 0, str1.Length, rect1);
                    Rect    rect2   = new Rect ();
                    m_paintText.GetTextBounds (str2.ToString(), 0, str2.Length, rect2);
    
                    // Diagonal built from the wider line and the two-line height. If it fits, both
                    // lines are scaled up together, as in the single-line case.
                    dblCorner   = Math.Sqrt (Math.Pow (Math.Max (rect1.Width (), rect2.Width ()), 2.0) + Math.Pow (rect1.Height () * 2.2, 2.0));
                    if (dblCorner <= m_fBubbleTextDiameter)
                    {
                        dblScale = m_fBubbleTextDiameter / dblCorner;
                        m_paintText.TextSize = (float)(m_fTextBaseSizeMin * dblScale);
                        if (m_paintText.TextSize > m_fTextBaseSize)
                        {
                            m_paintText.TextSize = m_fTextBaseSize;
                        }
                        m_paintText.GetTextBounds (str1.ToString (), 0, str1.Length, rect1);
                        m_paintText.GetTextBounds (str2.ToString (), 0, str2.Length, rect2);
    
                        canvas.DrawText (str1.ToString(), (float)(x - rect1.Width () / 2), (float)(y - 0.2 * rect1.Height ()), m_paintText);
                        canvas.DrawText (str2.ToString(), (float)(x - rect2.Width () / 2), (float)(y + 1.1 * rect2.Height ()), m_paintText);
    
                        log.Debug ("2 lines shrink, text size: " + m_paintText.TextSize);
                    }
                    else
                    {
                        intCharCountMax--;
                        if (str1.Length > intCharCountMax)
                        {
                            str1.Remove (intCharCountMax, str1.Length - intCharCountMax);
                            str1.Append ('\u2026');
                        }
                        m_paintText.GetTextBounds (str1.ToString (), 0, str1.Length, rect1);
                        xText = (float)(x - rect1.Width () / 2);
                        yText = (float)(y - 0.2 * rect1.Height ());
                        canvas.DrawText (str1.ToString (), xText, yText, m_paintText);
    
                        if (str2.Length > intCharCountMax)
                        {
                            str2.Remove (0, str2.Length - intCharCountMax);
                            str2.Insert (0, '\u2026');
                        }
                        m_paintText.GetTextBounds (str2.ToString (), 0, str2.Length, rect2);
                        xText = (float)(x - rect2.Width () / 2);
                        yText = (float)(y + 1.1 * rect1.Height ());
                        canvas.DrawText (str2.ToString (), xText, yText, m_paintText);
                    }
                }
            }
        }

        /// <summary>
        /// Handles OnMenuExecuted from the sub-menu opened in OnTouchEvent. When the child's return
        /// item fires, the child has already closed itself, so this menu is shown again in its
        /// still-attached parent. Any other item closes this menu too and passes the item on,
        /// ignoring subscriber exceptions.
        /// </summary>
        private void ContextMenuView_OnMenuItemExecuted (IContextMenuItem menuItem)
        {
            if (menuItem is ReturnContextMenuItem)
            {
                Show (m_viewParent, m_nAnimationDuration);
                ((IContextMenuEvents)m_ChildContextMenu).OnMenuExecuted -= ContextMenuView_OnMenuItemExecuted;
            }
            else
            {
                ((IContextMenuEvents)m_ChildContextMenu).OnMenuExecuted -= ContextMenuView_OnMenuItemExecuted;
                CloseMenu (false);
                if (OnMenuExecuted != null)
                {
                    try
                    {
                        OnMenuExecuted (menuItem);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Converts the colours to ARGB ints for LinearGradient; a null array gives null.
        /// </summary>
        private int[] ColorsToInt (Color[] colors)
        {
            if (colors == null)
            {
                return null;
            }

            int[] intColors = new int[colors.Length];
            for (int i = 0; i < colors.Length; i++)
            {
                intColors[i] = colors[i].ToArgb ();
            }

            return intColors;
        }
        #endregion
        #region Internal Class TouchSurface
        /// <summary>
        /// Circular hit area for one bubble, in view pixels.
        /// </summary>
        class TouchSurface
        {
            private Point   m_pointCenter   = null;
            private int     m_radius        = 0;

            public TouchSurface (Point Center, int Radius)
            {
                m_pointCenter   = Center;
                m_radius        = Radius;
            }

            public Point Center
            {
                set
                {
                    m_pointCenter = value;
                }

                get
                {
                    return m_pointCenter;
                }
            }

            public int Radius
            {
                set
                {
                    m_radius = value;
                }

                get
                {
                    return m_radius;
                }
            }

            public bool IsInside (Point TouchPoint)
            {
                double  dblX        = (double)(m_pointCenter.X - TouchPoint.X);
                double  dblY        = (double)(m_pointCenter.Y - TouchPoint.Y);
                double  dblRadius   = Math.Sqrt (dblX * dblX + dblY * dblY);
                // The distance is truncated before the strict comparison. With radius 90, a touch
                // 90.7 px away counts as outside and one 89.9 px away counts as inside.
                return ((int)dblRadius < m_radius);
            }
        }
        #endregion
        #region ReturnContextMenuItem
        /// <summary>
        /// Built-in back entry that Initialize puts at index 0. It has empty text and no sub-menu,
        /// is always clickable, and carries a bitmap loaded from the app resources.
        /// </summary>
        private class ReturnContextMenuItem : IContextMenuItem, IReturnContextMenuItem
        {
            #region Private Member Variables
            private Bitmap                  m_bitmap;
            private ContextMenuView                 m_menu;
            private Color[]                 m_colorsBackground;
            #endregion
            public ReturnContextMenuItem (ContextMenuView menu)
            {
                Initialize ();
                m_menu = menu;
            }

            /// <summary>
            /// Initialize member variables
            /// </summary>
            private void Initialize ()
            {
                m_bitmap = BitmapFactory.DecodeResource (Application.Context.Resources, Resource.Drawable.ic_menu_back);
            }

            /// <summary>
            /// Returns empty text and ignores the setter; DrawBubble shows this item's bitmap
            /// whenever one is set.
            /// </summary>
            public string Text
            {
                set { }
                get { return ""; }
            }

            public Bitmap Image
            {
                set
                {
                    m_bitmap = value;
                }

                get
                {
                    return m_bitmap;
                }
            }

            public Android.Graphics.Color TextColor
            {
                set;
                get;
            }

            public Android.Graphics.Color[] BackgroundColors
            {
                set
                {
                    m_colorsBackground = value;
                }

                get
                {
                    return m_colorsBackground;
                }
            }

            /// <summary>
            /// Always null, so OnTouchEvent never treats the return item as a sub-menu.
            /// </summary>
            public IContextMenu SubMenu
            {
                get { return null; }
            }

            /// <summary>
            /// Closes the owning menu with animation, then raises the owner's OnMenuExecuted with
            /// this item. When the owner is a sub-menu, the parent menu's handler sees a return
            /// item and shows itself again.
            /// </summary>
            public void OnClick ()
            {
                try
                {
                    m_menu.CloseMenu (true);
                    if (m_menu.OnMenuExecuted != null)
                    {
                        m_menu.OnMenuExecuted (this);
                    }
                }
                catch (Exception ex)
                {
                    log.Error (ex);
                }
            }

            public bool IsClickable ()
            {
                return true;
            }
        }
        #endregion
        #region IContextMenu Members
        public string Name
        {
            set
            {
                m_name = value;
            }

            get
            {
                return m_name;
            }
        }

        public List<IContextMenuItem> MenuItems
        {
            set
            {
                // Replaces the whole list, built-in return item included, and redraws. A list of
                // more than 5 entries throws OverflowException, and a null value throws when Count
                // is read.
                if (value.Count > 5)
                {
                    throw new OverflowException ("Menu can't handle more than 5 external items");
                }

                m_listMenuItems = value;
                Invalidate ();
            }
            get
            {
                return m_listMenuItems;
            }
        }

        public IContextMenuItem this[int Index]
        {
            get
            {
                // Returns null only when there is no list; otherwise an index out of range throws.
                if (m_listMenuItems == null)
                {
                    return null;
                }
                if (Index < 0 || Index >= m_listMenuItems.Count)
                {
                    throw new IndexOutOfRangeException ();
                }
                else
                {
                    return (m_listMenuItems[Index]);
                }
            }
        }

        /// <summary>
        /// Return wether context menu is visible or not
        /// </summary>
        /// <returns><c>true</c> if visible, <c>false</c> otherwise.</returns>
        public bool IsVisible ()
        {
            return (Visibility == ViewStates.Visible);
        }

        /// <summary>
        /// Show menu
        /// </summary>
        /// <param name="ParentView">Parent view</param>
        /// <param name="nAnimationDuration">Animation duration</param>
        public void Show (ViewGroup ParentView, int nAnimationDuration)
        {
            // Stored before the type check; it is reused when showing a sub-menu and when hiding
            // or closing.
            m_nAnimationDuration = nAnimationDuration;
            if (!(ParentView is RelativeLayout))
            {
                throw new Exception ("ParentView must be a Relativelayout");
            }

            // Attaches only while detached. After HideMenu the view is still in the parent, so
            // Show just makes it visible and replays the grow animation.
            if (m_viewParent == null)
            {
                m_viewParent = ParentView;
                m_viewParent.AddView (this);

                // Set after AddView, which gave the view RelativeLayout parameters from the
                // parent. The view then fills the parent and receives taps anywhere in it,
                // including the outside taps that close the menu.
                RelativeLayout.LayoutParams layoutParams = LayoutParameters as RelativeLayout.LayoutParams;
                layoutParams.AddRule (LayoutRules.CenterInParent);
                layoutParams.Width = ViewGroup.LayoutParams.MatchParent;
                layoutParams.Height = ViewGroup.LayoutParams.MatchParent;
            }

            Visibility = ViewStates.Visible;

            // Grows from zero to full size around the centre of the parent's measured size.
            m_ContextMenuAnimation = new ScaleAnimation (0.0f, 1.0f, 0.0f, 1.0f, m_viewParent.MeasuredWidth / 2, m_viewParent.MeasuredHeight / 2);
            m_ContextMenuAnimation.Duration = m_nAnimationDuration;
            StartAnimation ((Animation)m_ContextMenuAnimation);
        }

        /// <summary>
        /// Add a single IContextMenuItem
        /// </summary>
        /// <param name="Item">IContextMenuItem item to be added</param>
        public void AddItem (IContextMenuItem Item)
        {
            // The limit counts the return item too: 6 entries at most, or 5 besides the return
            // item while it is still in the list.
            if (m_listMenuItems.Count == 6)
            {
                throw new OverflowException ("Menu can't support more than 6 items");
            }
            m_listMenuItems.Add (Item);
            Invalidate ();
        }

        /// <summary>
        /// Remove a single IContextMenuItem
        /// </summary>
        /// <param name="Item">IContextMenuItem to be removed</param>
        public void RemoveItem (IContextMenuItem Item)
        {
            // The return item is never removed this way.
            if (!(Item is ReturnContextMenuItem))
            {
                m_listMenuItems.Remove (Item);
                Invalidate ();
            }
        }

        /// <summary>
        /// Remove item by index
        /// </summary>
        /// <param name="Index">0-based index of single IContextMenuItem</param>
        public void RemoveItem (int Index)
        {
            if (Index < 0 || Index >= m_listMenuItems.Count)
            {
                throw new IndexOutOfRangeException ();
            }
            else
            {
                // This overload has no exemption for the return item. It removes the first list
                // entry equal to the item at Index.
                IContextMenuItem item = this[Index];
                if (item != null)
                {
                    m_listMenuItems.Remove (item);
                }
                Invalidate ();
            }
        }

        /// <summary>
        /// Clear all menu items
        /// </summary>
        public void
                Clear ()
        {
            // Stops at index 1, so index 0, which is the return item after Initialize, stays in
            // the list.
            for (int i = m_listMenuItems.Count - 1; i > 0; i--)
            {
                m_listMenuItems.RemoveAt (i);
            }
        }
        #endregion
        #region IContextMenuEvents Members

        /// <summary>
        /// Raised by CloseMenu after the view has been set invisible.
        /// </summary>
        public event ContextMenuEvents.OnMenuClosedEventHandler OnMenuClosed;

        /// <summary>
        /// Raised with the executed item: plain items, the return item, and items forwarded from a
        /// sub-menu.
        /// </summary>
        public event ContextMenuEvents.OnMenuExecutedEventHandler OnMenuExecuted;

        #endregion
    }
    #endregion
}
