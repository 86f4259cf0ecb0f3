/*
 * Shows a borderless, topmost hover preview of an image file near a screen point, using one shared
 * form. ShowPreview checks the file's name suffix and size, stores the item and anchor point, and
 * starts a 500 ms timer. When the timer ticks, the image comes from a small in-memory cache or
 * from a background loader. The loader scales the image and passes it back to the UI thread
 * through BeginInvoke. HidePreview clears the current item, so a pending tick, or a load that
 * finishes after the pointer has moved to another item, is thrown away.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

internal sealed class ImagePreviewForm : Form
{
  /// <summary>
  /// This is 50 MiB (50 × 1024 × 1024 bytes); larger files are never previewed.
  /// </summary>
  private const long MaxFileSize = 52428800L;
  private const int CacheCapacity = 16;
  private readonly string[] imageExtensions = new string[8]
  {
    ResourceLookup.GetString(1526),
    ResourceLookup.GetString(1527),
    ResourceLookup.GetString(1528),
    ResourceLookup.GetString(1529),
    ResourceLookup.GetString(1530),
    ResourceLookup.GetString(1531),
    ResourceLookup.GetString(1532),
    ResourceLookup.GetString(1533)
  };
  /// <summary>
  /// Entries run from least to most recently used. GetCachedImage moves a hit to the end, and
  /// AddToCache evicts and disposes index 0 once 16 entries are held.
  /// </summary>
  private readonly List<KeyValuePair<int, Image>> cache = new List<KeyValuePair<int, Image>>();
  private static ImagePreviewForm instance;
  private const int Offset = 24;
  private IFileEntry currentItem;
  private Point anchorPoint;
  private IContainer components;
  private PictureBox pictureBox;
  private Timer showTimer;
  private Panel borderPanel;

  public ImagePreviewForm() => this.InitializeComponent();

  private IFileEntry CurrentItem
  {
    get => this.currentItem;
    set => this.currentItem = value;
  }

  private Point AnchorPoint
  {
    get => this.anchorPoint;
    set => this.anchorPoint = value;
  }

  protected override bool ShowWithoutActivation
  {
    get => true;
  }

  public void ShowPreview(IFileEntry item, Point location)
  {
    // The item must have a name ending in one of the listed suffixes (compared case-insensitively)
    // and be no larger than MaxFileSize. Otherwise the method returns and leaves the earlier item,
    // anchor and timer unchanged.
    if (!this.imageExtensions.Any<string>(new Func<string, bool>((new ImagePreviewForm.ItemMatcher()
    {
      item = item
    }).HasImageExtension)) || item.SizeOnDisk > MaxFileSize)
      return;
    this.CurrentItem = item;
    this.AnchorPoint = location;
    this.showTimer.Start();
  }

  public void HidePreview()
  {
    this.showTimer.Enabled = false;
    this.Hide();
    // With the item cleared, a pending tick does nothing and a loader still running discards its
    // result.
    this.CurrentItem = null;
  }

  public static ImagePreviewForm GetInstance()
  {
    if (ImagePreviewForm.instance == null)
    {
      ImagePreviewForm.instance = new ImagePreviewForm();
      // Showing and then hiding the form creates its window handle, which BeginInvoke calls from
      // the loader thread depend on.
      ImagePreviewForm.instance.Show();
      ImagePreviewForm.instance.Hide();
    }
    return ImagePreviewForm.instance;
  }

  private Image GetCachedImage(int id)
  {
    // On a miss this returns the default pair (key 0, null image), so the method returns null.
    // Entries with keys of 0 or less are never moved to the end.
    KeyValuePair<int, Image> entry = this.cache.FirstOrDefault<KeyValuePair<int, Image>>(pair => pair.Key == id);
    if (entry.Key > 0 && this.cache.Last<KeyValuePair<int, Image>>().Key != entry.Key)
    {
      this.cache.Remove(entry);
      this.cache.Add(entry);
    }
    return entry.Value;
  }

  public void ClearCache()
  {
    foreach (KeyValuePair<int, Image> entry in this.cache)
      entry.Value.Dispose();
    this.cache.Clear();
  }

  private void AddToCache(int id, Image image)
  {
    if (this.cache.Count >= CacheCapacity)
    {
      KeyValuePair<int, Image> evicted = this.cache[0];
      this.cache.RemoveAt(0);
      evicted.Value.Dispose();
    }
    this.cache.Add(new KeyValuePair<int, Image>(id, image));
  }

  private void ShowItem(IFileEntry item)
  {
    ImagePreviewForm.ImageLoader loader = new ImagePreviewForm.ImageLoader();
    loader.item = item;
    loader.owner = this;
    Image cached = this.GetCachedImage((int)loader.item.InstanceId);
    if (cached != null)
    {
      // A cache hit is shown at once, with no background work.
      this.DisplayImage(cached);
      FormStyler.Instance?.Activate();
    }
    else
      BackgroundTasks.RunLogged(new Action(loader.LoadImage));
  }

  private void DisplayImage(Image image)
  {
    this.pictureBox.Image = image;
    this.Size = this.pictureBox.Image.Size + new Size(this.Padding.Vertical, this.Padding.Horizontal);
    // The form is placed 24 px above the anchor and centred on it horizontally. For example, with
    // anchor Y 100 and height 200, Top is -124; the flip below adds 248, giving 124, which is 24
    // px under the anchor.
    this.Top = this.AnchorPoint.Y - this.Size.Height - Offset;
    this.Left = this.AnchorPoint.X - this.Size.Width / 2;
    if (this.Top < 0)
      this.Top += this.Height + 48;
    // Keeps the left edge at least 8 px from x = 0.
    this.Left = Math.Max(this.Left, 8);
    this.Show();
  }

  protected override void Dispose(bool disposing)
  {
    if (disposing && this.components != null)
      this.components.Dispose();
    base.Dispose(disposing);
  }

  private void InitializeComponent()
  {
    this.components = new System.ComponentModel.Container();
    this.pictureBox = new PictureBox();
    this.showTimer = new Timer(this.components);
    this.borderPanel = new Panel();
    ((ISupportInitialize) this.pictureBox).BeginInit();
    this.borderPanel.SuspendLayout();
    this.SuspendLayout();
    this.pictureBox.Dock = DockStyle.Fill;
    this.pictureBox.Location = new Point(0, 0);
    this.pictureBox.Name = ResourceLookup.GetString(1525);
    this.pictureBox.Size = new Size(398, 308 /*0x0134*/);
    this.pictureBox.TabIndex = 0;
    this.pictureBox.TabStop = false;
    this.showTimer.Interval = 500;
    this.showTimer.Tick += (sender, e) =>
    {
      this.showTimer.Stop();
      if (this.CurrentItem == null)
        return;
      this.ShowItem(this.CurrentItem);
    };
    this.borderPanel.BorderStyle = BorderStyle.FixedSingle;
    this.borderPanel.Controls.Add(this.pictureBox);
    this.borderPanel.Dock = DockStyle.Fill;
    this.borderPanel.Location = new Point(0, 0);
    this.borderPanel.Name = ResourceLookup.GetString(1526);
    this.borderPanel.Size = new Size(400, 310);
    this.borderPanel.TabIndex = 1;
    this.AutoScaleDimensions = new SizeF(6f, 13f);
    this.AutoScaleMode = AutoScaleMode.Font;
    this.BackColor = SystemColors.Info;
    this.ClientSize = new Size(400, 310);
    this.ControlBox = false;
    this.Controls.Add(this.borderPanel);
    this.FormBorderStyle = FormBorderStyle.None;
    this.MaximizeBox = false;
    this.MaximumSize = new Size(410, 310);
    this.MinimizeBox = false;
    this.Name = ResourceLookup.GetString(1525);
    this.ShowIcon = false;
    this.ShowInTaskbar = false;
    this.StartPosition = FormStartPosition.Manual;
    this.TopMost = true;
    ((ISupportInitialize) this.pictureBox).EndInit();
    this.borderPanel.ResumeLayout(false);
    this.ResumeLayout(false);
  }

  private sealed class ItemMatcher
  {
    public IFileEntry item;

    internal bool HasImageExtension(string extension)
    {
      return this.item.Name.EndsWith(extension, StringComparison.OrdinalIgnoreCase);
    }
  }

  private sealed class ImageLoader
  {
    public IFileEntry item;
    public ImagePreviewForm owner;

    internal void LoadImage()
    {
      FilePath path = this.item.Path;
      if (!FileAttributeHelper.Exists(FilePath.ToText(path)))
        return;
      using (FileLease lease = new FileLease(FilePath.ToText(path)))
      {
        using (Image original = Image.FromFile(lease.LocalPath))
        {
          Screen screen = Screen.AllScreens.FirstOrDefault<Screen>(new Func<Screen, bool>(this.ContainsAnchor)) ?? Screen.PrimaryScreen;
          // The limit is the form's maximum size minus padding, capped further at half the chosen
          // screen minus 24 px.
          int maxWidth = this.owner.MaximumSize.Width - this.owner.Padding.Horizontal;
          int maxHeight = this.owner.MaximumSize.Height - this.owner.Padding.Vertical;
          if (screen != null)
          {
            maxWidth = Math.Min(maxWidth, screen.Bounds.Width / 2 - Offset);
            maxHeight = Math.Min(maxHeight, screen.Bounds.Height / 2 - Offset);
          }
          Image image;
          if (original.Width > maxWidth || original.Height > maxHeight)
          {
            // Both sides are scaled by the smaller ratio, which keeps the aspect ratio. For
            // example, with limits 410×310, a 1000×500 image gets ratios 0.41 and 0.62 and becomes
            // 410×205.
            double ratio = Math.Min((double) maxWidth / (double) original.Width, (double) maxHeight / (double) original.Height);
            image = original.Resize((int) ((double) original.Width * ratio), (int) ((double) original.Height * ratio));
          }
          else
            image = new Bitmap(original);
          this.owner.BeginInvoke((Action) (() =>
          {
            // Drops and disposes the result if the pointer moved to another item while loading.
            if (this.item != this.owner.CurrentItem)
            {
              image.Dispose();
              return;
            }
            // The key is InstanceId cast to int, the same key ShowItem looks up.
            this.owner.AddToCache((int)this.owner.CurrentItem.InstanceId, image);
            this.owner.DisplayImage(image);
          }));
        }
      }
    }

    internal bool ContainsAnchor(Screen screen) => screen.Bounds.Contains(this.owner.AnchorPoint);
  }
}
