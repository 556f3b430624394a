// Stand-in for the commercial gauge library PerpetuumSoft.Instrumentation, which no registry here
// serves: a plain renderer with only the members the two instrument forms use.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

namespace PerpetuumSoft.Instrumentation.Model
{
    public class Element
    {
        private bool visible = true;

        public string Name { get; set; }
        internal string Text { get; set; }
        public RectangleF Bounds { get; set; }
        internal Group Group { get; set; }
        internal Instrument Owner { get; set; }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; Changed(); }
        }

        /// <summary>Visible itself and through every group it belongs to.</summary>
        internal bool Shown
        {
            get { return visible && (Group == null || Group.Shown); }
        }

        protected void Changed()
        {
            if (Owner != null)
                Owner.Recalculate();
        }

        internal virtual bool Contains(PointF p)
        {
            return Bounds.Contains(p);
        }
    }

    public class Group : Element
    {
        internal override bool Contains(PointF p)
        {
            return false;
        }
    }

    public class Label : Element
    {
    }

    public class Scale : Element
    {
        private double maximum = 100;

        public double Maximum
        {
            get { return maximum; }
            set { maximum = value; Changed(); }
        }
    }

    public class Slider : Element
    {
        private double value;

        public double Value
        {
            get { return value; }
            set { this.value = value; Changed(); }
        }
    }

    public class Joint : Element
    {
        private double radius;

        public double Radius
        {
            get { return radius; }
            set { radius = value; Changed(); }
        }

        internal override bool Contains(PointF p)
        {
            float dx = p.X - (Bounds.X + Bounds.Width / 2), dy = p.Y - (Bounds.Y + Bounds.Height / 2);
            return dx * dx + dy * dy <= radius * radius;
        }
    }

    public class Instrument : Element
    {
        /// <summary>Drawing order: later elements lie on top.</summary>
        internal readonly List<Element> Elements = new List<Element>();

        internal event EventHandler Recalculated;

        public Element GetObject(string name)
        {
            return Elements.Find(element => element.Name == name);
        }

        public void Recalculate()
        {
            if (Recalculated != null)
                Recalculated(this, EventArgs.Empty);
        }

        /// <summary>
        /// One element a line: type;name;x,y,width,height;group;text;radius (Joint only). The type
        /// is Group, Label, Scale, Slider, Joint or Element; a group must stand above its members.
        /// </summary>
        internal static Instrument Parse(string stream)
        {
            Instrument instrument = new Instrument { Name = "Instrument" };
            foreach (string line in (stream ?? "").Split('\n'))
            {
                string[] part = line.Trim().Split(';');
                if (part.Length < 5)
                    continue;
                Element element;
                switch (part[0])
                {
                    case "Group": element = new Group(); break;
                    case "Label": element = new Label(); break;
                    case "Scale": element = new Scale(); break;
                    case "Slider": element = new Slider(); break;
                    case "Joint": element = new Joint { Radius = Number(part[5]) }; break;
                    default: element = new Element(); break;
                }
                string[] box = part[2].Split(',');
                element.Name = part[1];
                element.Bounds = new RectangleF(Number(box[0]), Number(box[1]), Number(box[2]), Number(box[3]));
                element.Group = instrument.GetObject(part[3]) as Group;
                element.Text = part[4];
                element.Owner = instrument;
                instrument.Elements.Add(element);
            }
            return instrument;
        }

        private static float Number(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
