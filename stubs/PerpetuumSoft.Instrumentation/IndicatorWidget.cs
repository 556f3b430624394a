// Stand-in for the commercial gauge library PerpetuumSoft.Instrumentation, which no registry here
// serves: a plain renderer with only the members the two instrument forms use.
using System;
using System.Drawing;
using System.Windows.Forms;
using PerpetuumSoft.Instrumentation.Model;

namespace PerpetuumSoft.Instrumentation.Windows.Forms
{
    public class IndicatorWidget : UserControl
    {
        private Instrument instrument = new Instrument();
        private double zoomScale = 1;
        private double value;

        public event EventHandler ValueChanged;

        public IndicatorWidget()
        {
            DoubleBuffered = true;
        }

        public Instrument Instrument
        {
            get { return instrument; }
        }

        public bool HideFocusRectangle { get; set; }
        public double Minimum { get; set; }
        public double Maximum { get; set; }
        public string SliderName { get; set; }

        /// <summary>The element lines that Instrument.Parse reads.</summary>
        public string InstrumentationStream
        {
            set
            {
                instrument = Instrument.Parse(value);
                instrument.Recalculated += delegate { Invalidate(); };
                Invalidate();
            }
        }

        public double ZoomScale
        {
            get { return zoomScale; }
            set { zoomScale = value; Invalidate(); }
        }

        /// <summary>The value of the slider named SliderName.</summary>
        public double Value
        {
            get { return value; }
            set
            {
                value = Math.Max(Minimum, Math.Min(Maximum, value));
                if (value == this.value)
                    return;
                this.value = value;
                Slider slider = instrument.GetObject(SliderName) as Slider;
                if (slider != null)
                    slider.Value = value;
                if (ValueChanged != null)
                    ValueChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>The top-most visible element under the point, else the Instrument itself.</summary>
        public Element GetElementAt(int x, int y)
        {
            PointF point = new PointF((float)(x / zoomScale), (float)(y / zoomScale));
            Element found = instrument.Elements.FindLast(element => element.Shown && element.Contains(point));
            return found ?? instrument;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            dragSlider(e);
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            dragSlider(e);
            base.OnMouseMove(e);
        }

        private void dragSlider(MouseEventArgs e)
        {
            Slider slider = instrument.GetObject(SliderName) as Slider;
            if (e.Button != MouseButtons.Left || slider == null || !slider.Shown)
                return;
            RectangleF bounds = slider.Bounds;
            double x = e.X / zoomScale, y = e.Y / zoomScale;
            if (x >= bounds.Left && x <= bounds.Right && y >= bounds.Top && y <= bounds.Bottom)
                Value = Minimum + (x - bounds.Left) / bounds.Width * (Maximum - Minimum);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.ScaleTransform((float)zoomScale, (float)zoomScale);
            foreach (Element element in instrument.Elements)
            {
                if (!element.Shown || element is Group)
                    continue;
                RectangleF box = element.Bounds;
                string text = string.IsNullOrEmpty(element.Text) ? element.Name : element.Text;
                if (element is Model.Label)
                    g.FillRectangle(Brushes.DimGray, box);
                if (element is Slider)
                    text += " " + ((Slider)element).Value.ToString("0.##");
                if (element is Scale)
                    text += " 0.." + ((Scale)element).Maximum;
                if (element is Joint)
                {
                    float r = (float)((Joint)element).Radius;
                    g.DrawEllipse(Pens.White, box.X + box.Width / 2 - r, box.Y + box.Height / 2 - r, 2 * r, 2 * r);
                }
                else
                    g.DrawRectangle(Pens.White, box.X, box.Y, box.Width, box.Height);
                g.DrawString(text, Font, Brushes.White, box);
            }
        }
    }
}
