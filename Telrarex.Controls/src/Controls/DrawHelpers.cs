/*
 * Extension methods on Graphics that outline or fill a rounded rectangle. Each call builds the
 * shape with CreatePath and disposes the path after a single DrawPath or FillPath, and the
 * Rectangle overloads only unpack the rectangle into the float overloads.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Telrarex.Controls
{
    // Creates a GraphicsPath that defines a rounded rectangle.
        
    public static class DrawHelpers
    {
        /// <summary>
        /// Builds the outline clockwise from the top edge: each straight edge is followed by a
        /// quarter arc of diameter 2 * radius in the next corner, starting at 270 degrees for the
        /// top-right corner and advancing 90 degrees per corner; CloseFigure joins the last arc
        /// back to the first line.
        /// </summary>
        private static GraphicsPath CreatePath(float x, float y, float width, float height, float radius)
        {
            GraphicsPath gp = new GraphicsPath();
            gp.AddLine(x + radius, y, x + width - (radius * 2), y);
            // Example: x 0, width 100 and radius 10 put the top-right arc in the 20 by 20 square
            // spanning x 80 to 100.
            gp.AddArc(x + width - (radius * 2), y, radius * 2, radius * 2, 270, 90);
            gp.AddLine(x + width, y + radius, x + width, y + height - (radius * 2));
            gp.AddArc(x + width - (radius * 2), y + height - (radius * 2), radius * 2, radius * 2, 0, 90);
            gp.AddLine(x + width - (radius * 2), y + height, x + radius, y + height);
            gp.AddArc(x, y + height - (radius * 2), radius * 2, radius * 2, 90, 90);
            gp.AddLine(x, y + height - (radius * 2), x, y + radius);
            gp.AddArc(x, y, radius * 2, radius * 2, 180, 90);
            gp.CloseFigure();

            return gp;
        }

        
        // Draw a round rectangle on the graphics device context.
        
        public static void DrawRoundRect(this Graphics g,
                                         Pen p, Rectangle rect, float radius)
        {
            // The int fields of the rectangle widen to float for the overload below.
            DrawRoundRect(g, p,
                          rect.Left,
                          rect.Top,
                          rect.Width,
                          rect.Height, radius);
        }

        
        // Draw a round rectangle on the graphics device context.
       
        public static void DrawRoundRect(this Graphics g, 
            Pen p, float x,
                                         float y,
                                         float width, float height, float radius)
        {
            // A new path is created and disposed on every call, so nothing is cached between
            // draws.
            using (GraphicsPath gp = CreatePath(x, y, width, height, radius))
            {
                g.DrawPath(p,gp);
            }
        }


        public static void FillRoundRect(this Graphics g, 
            Brush b, Rectangle rect, float radius)
        {
            FillRoundRect(g, b,
                          rect.Left,
                          rect.Top,
                          rect.Width,
                          rect.Height, radius);
        }
        
        public static void FillRoundRect(this Graphics g, 
            Brush b, float x,
                                         float y,
                                         float width, float height, float radius)
        {
            using (GraphicsPath gp = CreatePath(x, y, width, height, radius))
            {
                g.FillPath(b,gp);
            }
        }
    }
}
