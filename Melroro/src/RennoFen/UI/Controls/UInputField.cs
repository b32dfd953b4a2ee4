/*
 * Vertical form panel whose only children are UInputFieldItem rows, kept in step with an Items
 * collection. Inserting into the collection adds the row as a child and applies the shared width,
 * height, margins, separator, label padding and font. Removing an item from the collection takes
 * its control out, and removing the control takes the item out of the collection. The layout
 * setters push their new value to every existing row, and resizing the panel resizes every row to
 * its width.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.ComponentModel;

namespace RennoFen.UI.Controls
{
    public class UInputField : FlowLayoutPanel
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Applied to each row as its left padding.
        /// </summary>
        private int labelWidth = 100;
        public int LabelWidth
        {
            set {
                labelWidth = value;
                foreach (UInputFieldItem item in items)
                {
                    item.Padding = new Padding(labelWidth,0,0,0);
                }
            }
            get { return labelWidth; }
        }

        private string splitString = " :";
        public string SplitString
        {
            set
            {
                splitString = value;
                foreach (UInputFieldItem item in items)
                {
                    item.SplitString = splitString;
                }
            }
            get { return splitString; }
        }

        /// <summary>
        /// Applied as each row's top and bottom margin, so neighbouring rows sit 2 × 3 = 6 pixels
        /// apart by default.
        /// </summary>
        private int horizontalPadding = 3;
        public int HorizontalPadding
        {
            set
            {
                horizontalPadding = value;
                foreach (UInputFieldItem item in items)
                {
                    item.Margin = new Padding(0, horizontalPadding, 0, horizontalPadding);
                }
            }
            get { return horizontalPadding; }
        }

        private Font labelFont = new Font("Tahoma",8.25f);
        public Font LabelFont
        {
            set
            {
                labelFont = value;
                foreach (UInputFieldItem item in items)
                {
                    item.TitleFont = labelFont;
                }
            }
            get { return labelFont; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        private UInputFieldItemCollection<UInputFieldItem> items = new UInputFieldItemCollection<UInputFieldItem>();
        
        /// <summary>
        /// The designer persists the rows' contents through this property and edits them with the
        /// standard collection editor.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Editor(typeof(CollectionEditor), typeof(UITypeEditor))]
        public UInputFieldItemCollection<UInputFieldItem> Items
        {
            get { return items; }
        }

        public UInputField()
        {
            InitializeComponent();
            // Leaves three pixels above the first row and below the last.
            this.Padding = new Padding(0, 3, 0, 3);
            items.AfterItemInserted += new EventHandler<ItemInsertedArgs<UInputFieldItem>>(items_AfterItemInserted);
            items.BeforeItemRemoved += new EventHandler<ItemRemovedArgs<UInputFieldItem>>(items_BeforeItemRemoved);
            this.ControlAdded += new ControlEventHandler(UInputField_ControlAdded);
            this.ControlRemoved += new ControlEventHandler(UInputField_ControlRemoved);
            this.SizeChanged += new EventHandler(UInputField_SizeChanged);
            this.Disposed += new EventHandler(UInputField_Disposed);
        }

        /// <summary>
        /// Ignores event data that carries no item.
        /// </summary>
        void items_BeforeItemRemoved(object sender, ItemRemovedArgs<UInputFieldItem> e)
        {
            if (e != null && e.Item!=null)
            {
                this.Controls.Remove(e.Item);
            }
        }

        void UInputField_ControlRemoved(object sender, ControlEventArgs e)
        {
            if (e.Control is UInputFieldItem)
            {
                items.Remove(e.Control as UInputFieldItem);
            }
        }

        /// <summary>
        /// Any control other than a UInputFieldItem is taken out again as soon as it is added, so
        /// only rows stay.
        /// </summary>
        void UInputField_ControlAdded(object sender, ControlEventArgs e)
        {
            if (!(e.Control is UInputFieldItem))
            {
                this.Controls.Remove(e.Control);
            }
        }

        /// <summary>
        /// Each row spans the panel's full width, which in the flow layout puts every row on its
        /// own line.
        /// </summary>
        void UInputField_SizeChanged(object sender, EventArgs e)
        {
            foreach (UInputFieldItem item in items)
            {
                item.Width = this.Width;
            }
        }

        /// <summary>
        /// Empties the collection once the panel is disposed.
        /// </summary>
        void UInputField_Disposed(object sender, EventArgs e)
        {
            items.Clear();
        }


        /// <summary>
        /// The Contains check keeps an item that is already a child from being added twice.
        /// </summary>
        void items_AfterItemInserted(object sender, ItemInsertedArgs<UInputFieldItem> e)
        {
            if (!this.Controls.Contains(e.Item))
            {
                this.Controls.Add(e.Item);
            }
            // Gives the new row the panel's current width, a fixed height of 21 and the shared
            // spacing, separator, label padding and label font, so it matches rows configured
            // earlier through the setters.
            e.Item.settings(this.Width, 21, new Padding( 0, horizontalPadding, 0, horizontalPadding ), splitString ,new Padding(labelWidth, 0, 0, 0));
            e.Item.TitleFont = labelFont;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);
        }

    }
}
