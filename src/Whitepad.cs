/*
 * A WPF whiteboard that draws ink in four colours, erases by point, drags all strokes together in
 * move mode, and stores drawings in its own binary format. The colour, eraser and move buttons
 * switch the InkCanvas editing mode and call Highlight, which tracks the active button in
 * currentState. The file commands share three user settings: Filename, IsNew (the drawing has no
 * chosen path yet, so Save must ask for one) and IsDirty, which stroke events set and successful
 * saves or opens clear. On close the drawing is serialized into the Session setting, and
 * Window_Loaded restores it before opening any file named on the command line.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Whitepad
{
    public partial class App : System.Windows.Application
    {
    }
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Last pointer position in move mode, in canvas coordinates; each mouse move measures its
        /// offset from here and then replaces it.
        /// </summary>
        Point currentDrag;
        /// <summary>
        /// Button that currently shows the highlight brush; Highlight clears its background first,
        /// so it must be assigned before Highlight is first called.
        /// </summary>
        private System.Windows.Controls.Button currentState;

        public MainWindow()
        {
            InitializeComponent();

            // Erase-by-point removes ink under a 25 by 25 ellipse around the pointer.
            inkCanvas.EraserShape = new EllipseStylusShape(25, 25);
            inkCanvas.DefaultDrawingAttributes.StylusTip = StylusTip.Ellipse;

            // Drawing, erasing and loading change the stroke collection through this event, which
            // marks the drawing changed and hooks point changes on each new stroke.
            inkCanvas.Strokes.StrokesChanged += new StrokeCollectionChangedEventHandler(Strokes_StrokesChanged);

            // Black is the starting ink colour, so its button is marked active; currentState is
            // assigned first because Highlight reads it.
            currentState = btnBlack;
            Highlight(btnBlack);            
        }

        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            FileNew();
        }

        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            FileOpen();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            FileSave();
        }

        private void btnSaveAs_Click(object sender, RoutedEventArgs e)
        {
            FileSaveAs();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnBlack_Click(object sender, RoutedEventArgs e)
        {
            inkCanvas.DefaultDrawingAttributes.Color = Colors.Black;
            inkCanvas.EditingMode = InkCanvasEditingMode.Ink;
            Highlight(btnBlack);
        }

        private void btnRed_Click(object sender, RoutedEventArgs e)
        {
            inkCanvas.DefaultDrawingAttributes.Color = Colors.Red;
            inkCanvas.EditingMode = InkCanvasEditingMode.Ink;
            Highlight(btnRed);
        }

        private void btnGreen_Click(object sender, RoutedEventArgs e)
        {
            inkCanvas.DefaultDrawingAttributes.Color = Colors.Green;
            inkCanvas.EditingMode = InkCanvasEditingMode.Ink;
            Highlight(btnGreen);
        }

        private void btnBlue_Click(object sender, RoutedEventArgs e)
        {
            inkCanvas.DefaultDrawingAttributes.Color = Colors.Blue;
            inkCanvas.EditingMode = InkCanvasEditingMode.Ink;
            Highlight(btnBlue);
        }

        private void btnEraser_Click(object sender, RoutedEventArgs e)
        {
            inkCanvas.EditingMode = InkCanvasEditingMode.EraseByPoint;
            Highlight(btnEraser);
        }

        private void Highlight(System.Windows.Controls.Button button)
        {
            // Clearing the background returns the previous button to its default look.
            currentState.Background = null;
            currentState = button;
            // The cast fails if the window's highlight resource is not a Brush.
            currentState.Background = (Brush)this.Resources["highlight"];
        }

        private void btnMove_Click(object sender, RoutedEventArgs e)
        {
            // With editing mode None the canvas neither inks nor erases, which leaves mouse input
            // to the drag handlers below.
            inkCanvas.EditingMode = InkCanvasEditingMode.None;
            Highlight(btnMove);
        }

        private void inkCanvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (inkCanvas.EditingMode != InkCanvasEditingMode.None) return;

            currentDrag = e.GetPosition(inkCanvas);
            // Capture keeps move events arriving when the pointer leaves the canvas, and it is
            // also the sign that a drag is in progress.
            inkCanvas.CaptureMouse();
        }

        private void inkCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (inkCanvas.EditingMode != InkCanvasEditingMode.None) return;
            if (!inkCanvas.IsMouseCaptured) return;

            Point point = e.GetPosition(inkCanvas);
            // The offset is from the previous event, not from where the drag began, so each call
            // moves the strokes one step: dragging from (10,10) to (15,12) shifts every stroke by
            // (5,2), and the next event measures from (15,12).
            Vector drag = point - currentDrag;

            Matrix matrix = Matrix.Identity;
            matrix.Translate(drag.X, drag.Y);

            foreach (Stroke stroke in inkCanvas.Strokes)
            {
                // Passing false leaves the stylus tip shape untransformed, so only the points
                // move.
                stroke.Transform(matrix, false);
            }

            currentDrag = point;
        }

        private void inkCanvas_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (inkCanvas.EditingMode != InkCanvasEditingMode.None) return;
            if (!inkCanvas.IsMouseCaptured) return;

            // Once capture is released, later moves fail the IsMouseCaptured check and the drag
            // ends.
            inkCanvas.ReleaseMouseCapture();
        }

        private void Strokes_StrokesChanged(object sender, StrokeCollectionChangedEventArgs e)
        {
            // Any addition or removal, including a Clear, marks the drawing changed;
            // OpenFromStream puts the flag back after loading.
            Properties.Settings.Default.IsDirty = true;

            foreach (Stroke stroke in e.Added)
            {
                // Point edits inside an existing stroke do not change the collection, so each
                // added stroke reports them through this handler instead.
                stroke.StylusPointsChanged += new EventHandler(stroke_StylusPointsChanged);
            }

            foreach (Stroke stroke in e.Removed)
            {
                // A new delegate for the same instance and method compares equal, so this removes
                // the handler that was attached above.
                stroke.StylusPointsChanged -= new EventHandler(stroke_StylusPointsChanged);
            }
        }

        private void stroke_StylusPointsChanged(object sender, EventArgs e)
        {
            Properties.Settings.Default.IsDirty = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Stored user settings are migrated before any of them is read.
            Properties.Settings.Default.Upgrade();

            // Filename is persisted only by the Save in Window_Closing, so a non-empty value means
            // an earlier run left a session snapshot; it is restored with its IsDirty flag, so
            // unsaved work from that run still prompts before it is replaced.
            if (string.IsNullOrEmpty(Properties.Settings.Default.Filename) == false)
            {
                this.OpenFromStream(new MemoryStream(Convert.FromBase64String(Properties.Settings.Default.Session)));
            }
            else
            {
                // On first run there is nothing to save, so IsDirty is cleared to keep FileNew
                // from prompting.
                Properties.Settings.Default.IsDirty = false;
                this.FileNew();
            }

            string[] args = Environment.GetCommandLineArgs();
            // args[0] is the program path, so a second element names a file to open.
            if (args.Length > 1)
            {
                try
                {
                    if (Properties.Settings.Default.IsDirty == true &&
                        MessageBox.Show("Do you want to save your work?", "", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        FileSave();
                        // A cancelled or failed save leaves IsDirty set, and the session is kept.
                        if (Properties.Settings.Default.IsDirty == true) return;
                    }

                    // The flags are set before reading so that a successful open leaves the file
                    // clean and not new; if opening throws, IsDirty is already false and the
                    // catch's FileNew clears the canvas without asking.
                    Properties.Settings.Default.Filename = args[1];
                    Properties.Settings.Default.IsNew = false;
                    Properties.Settings.Default.IsDirty = false;

                    using (FileStream stream = new FileStream(Properties.Settings.Default.Filename, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                    {
                        this.OpenFromStream(stream);
                    }
                }
                catch
                {
                    MessageBox.Show("Could not open file.");
                    this.FileNew();
                }
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // BinaryWriter closes this stream when SaveToStream finishes, but MemoryStream.ToArray
            // still returns the written bytes after closing.
            MemoryStream stream = new MemoryStream();
            this.SaveToStream(stream);

            // Base64 turns the binary drawing into text for a string setting; Save persists
            // Filename, IsNew and IsDirty with it, so the next launch resumes the same file state.
            Properties.Settings.Default.Session = Convert.ToBase64String(stream.ToArray());
            Properties.Settings.Default.Save();
        }

        private void FileNew()
        {
            if (Properties.Settings.Default.IsDirty == true &&
                MessageBox.Show("Do you want to save your work?", "", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                FileSave();
                // A cancelled or failed save leaves IsDirty set, and the drawing is kept.
                if (Properties.Settings.Default.IsDirty == true) return;
            }

            this.inkCanvas.Strokes.Clear();
            // A new drawing gets default.wp beside the executable as a placeholder path; with
            // IsNew set, the next Save asks for a real path instead of writing there.
            Properties.Settings.Default.Filename = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "default.wp");
            Properties.Settings.Default.IsNew = true;
            Properties.Settings.Default.IsDirty = false;
        }

        private void FileOpen()
        {
            if (Properties.Settings.Default.IsDirty == true &&
                MessageBox.Show("Do you want to save your work?", "", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                FileSave();
                // A cancelled or failed save leaves IsDirty set, and the drawing is kept.
                if (Properties.Settings.Default.IsDirty == true) return;
            }

            try
            {
                Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
                dialog.Filter = "Whitepad files (*.wp)|*.wp|All files (*.*)|*.*";
                dialog.DefaultExt = "wp";

                // Cancelling the dialog returns with the current drawing and settings untouched.
                if (dialog.ShowDialog() != true) return;

                // Filename is switched before the read, so a failed open falls into the catch,
                // where FileNew sets it back to the placeholder.
                Properties.Settings.Default.Filename = dialog.FileName;
                Properties.Settings.Default.IsNew = false;
                Properties.Settings.Default.IsDirty = false;

                using (FileStream stream = new FileStream(Properties.Settings.Default.Filename, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    this.OpenFromStream(stream);
                }
            }
            catch
            {
                MessageBox.Show("Could not open file.");
                this.FileNew();
            }
        }

        private void FileSave()
        {
            try
            {
                if (Properties.Settings.Default.IsNew == true)
                {
                    // FileSaveAs asks for a path, clears IsNew and calls back into FileSave, which
                    // then takes the write branch; a cancelled dialog changes nothing and IsDirty
                    // stays set.
                    this.FileSaveAs();
                }
                else
                {
                    // FileMode.Create truncates an existing file, so its old contents are replaced
                    // rather than appended to.
                    using (FileStream stream = new FileStream(Properties.Settings.Default.Filename, System.IO.FileMode.Create))
                    {
                        this.SaveToStream(stream);
                    }

                    // The flag is cleared only once the file is written, so a save that throws leaves
                    // the drawing marked as changed.
                    Properties.Settings.Default.IsDirty = false;
                }
            }
            catch
            {
                // Errors end here with IsDirty unchanged, which the callers' IsDirty checks treat
                // as a failed save.
                MessageBox.Show("Could not save file.");
            }
        }

        private void FileSaveAs()
        {
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog();
            dialog.Filter = "Whitepad files (*.wp)|*.wp|All files (*.*)|*.*";
            dialog.DefaultExt = "wp";

            if (dialog.ShowDialog() != true) return;

            Properties.Settings.Default.Filename = dialog.FileName;
            // IsNew is cleared before calling FileSave so that call writes the file instead of
            // opening this dialog again; if the write then fails, the new path and the cleared
            // IsNew remain.
            Properties.Settings.Default.IsNew = false;

            this.FileSave();
        }

        /// <summary>
        /// Writes a little-endian layout: an Int32 stroke count, then for each stroke an Int32
        /// point count, four colour bytes in A, R, G, B order, and for each point X and Y as
        /// doubles and pressure as a float. One stroke of two points takes 4 + 4 + 4 + 2 × 20 = 52
        /// bytes. Colour is the only drawing attribute kept, so width and tip shape are not stored.
        /// Disposing the writer closes the stream.
        /// </summary>
        private void SaveToStream(Stream stream)
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(this.inkCanvas.Strokes.Count);
                foreach (Stroke stroke in this.inkCanvas.Strokes)
                {
                    writer.Write(stroke.StylusPoints.Count);
                    writer.Write(stroke.DrawingAttributes.Color.A);
                    writer.Write(stroke.DrawingAttributes.Color.R);
                    writer.Write(stroke.DrawingAttributes.Color.G);
                    writer.Write(stroke.DrawingAttributes.Color.B);

                    foreach (StylusPoint point in stroke.StylusPoints)
                    {
                        writer.Write(point.X);
                        writer.Write(point.Y);
                        writer.Write(point.PressureFactor);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the layout written by SaveToStream in the same order and replaces the canvas
        /// contents; disposing the reader closes the stream.
        /// </summary>
        private void OpenFromStream(Stream stream)
        {
            // Clearing and adding strokes raises StrokesChanged, which sets IsDirty. The flag is
            // saved here and put back afterwards, even when reading throws, so loading alone never
            // marks the drawing as changed.
            bool isDirty = Properties.Settings.Default.IsDirty;

            try
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    // The canvas is cleared before reading, so a stream that ends early throws
                    // after some strokes may already have been added.
                    this.inkCanvas.Strokes.Clear();
                    int strokes = reader.ReadInt32();
                    for (int i = 0; i < strokes; i++)
                    {
                        StylusPointCollection points = new StylusPointCollection();
                        // A record with zero points throws when the Stroke is built, because a
                        // Stroke needs at least one point.
                        int pointCount = reader.ReadInt32();

                        byte a = reader.ReadByte();
                        byte r = reader.ReadByte();
                        byte g = reader.ReadByte();
                        byte b = reader.ReadByte();
                        Color color = Color.FromArgb(a, r, g, b);

                        for (int ii = 0; ii < pointCount; ii++)
                        {
                            StylusPoint point = new StylusPoint();
                            point.X = reader.ReadDouble();
                            point.Y = reader.ReadDouble();
                            // Pressure is read as a float to match the float that SaveToStream
                            // writes.
                            point.PressureFactor = reader.ReadSingle();
                            points.Add(point);
                        }

                        Stroke stroke = new Stroke(points);
                        // Other drawing attributes keep the new Stroke's defaults.
                        stroke.DrawingAttributes.Color = color;
                        this.inkCanvas.Strokes.Add(stroke);
                    }
                }
            }
            finally
            {
                Properties.Settings.Default.IsDirty = isDirty;
            }
        }
    }
}
