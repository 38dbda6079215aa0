/*
 * Lets the task file tab capture a photo through a live camera preview and show it in an image
 * view. TaskFilePage swaps click handlers as a small state machine. Tapping the image alternates
 * between opening the CameraPreview in the camera frame and capturing a shot, and the right-hand
 * button alternates between opening the camera and an upload step. PictureCallback decodes the
 * capture into the image view. CameraPreview opens, sizes and releases the camera as its surface
 * is created, changed and destroyed.
 */
using System;
using System.IO;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Hardware;
using Android.Util;
using Android.Media;
namespace ValvaNex
{
	public class TaskFilePage {
		View fileView;
		ImageView imgCp;
		TextView takeBtn;
		FrameLayout cameraView;
		CameraPreview preview;
		Android.Hardware.Camera.IPictureCallback callback;
		Activity a;
		public TaskFilePage(View l, Activity act) {
			fileView = l;
			a = act;
			imgCp = l.FindViewById<ImageView> (Resource.Id.tff_image);
			cameraView = l.FindViewById<FrameLayout> (Resource.Id.tff_camera);
			takeBtn = l.FindViewById<TextView> (Resource.Id.tff_takeBtn);
			callback = new PictureCallback(imgCp, cameraView);
			preview = new CameraPreview (act);
			// The frame starts hidden; the preview opens the camera only once it is added to the
			// frame and its surface is created.
			cameraView.Visibility = ViewStates.Gone;
			
			Button right = l.FindViewById<Button> (Resource.Id.taskFileBtn);
			right.Text = "Take a picture";
			l.FindViewById<Button> (Resource.Id.tff_cancel).Click += delegate {
				cameraView.RemoveView (preview);
				preview.Stop ();
				act.OnBackPressed();
			};
			right.Click += HandleButtonCamera;
		}

		/// <summary>
		/// After opening the camera, the button rewires itself to HandleUploadPicture, so the next
		/// press takes the upload step instead of reopening.
		/// </summary>
		void HandleButtonCamera(Object sender, EventArgs e)
		{
			HandleTakePhoto (sender, e);
			((Button)sender).Text = "Upload Picture";
			((Button)sender).Click -= HandleButtonCamera;
			((Button)sender).Click += HandleUploadPicture;
		}

		void HandleUploadPicture (object sender, EventArgs e)
		{
			Helper.msg(a, "Uploading picture");
			((Button)sender).Click -= HandleUploadPicture;
			((Button)sender).Click += HandleButtonCamera;
			((Button)sender).Text = "Take a picture";
			if (preview != null)
				cameraView.RemoveView (preview);
			cameraView.Visibility = ViewStates.Gone;
		}

		/// <summary>
		/// Removing the preview first keeps AddView from failing on a child that already has a
		/// parent.
		/// </summary>
		void HandleTakePhoto(Object sender, EventArgs e)
		{
			if (preview != null)
				cameraView.RemoveView (preview);
			cameraView.Visibility = ViewStates.Visible;
			cameraView.AddView (preview);
			// Swapping handlers makes the next tap on the image capture a picture instead of
			// reopening the camera.
			imgCp.Click -= HandleTakePhoto;
			takeBtn.Text = "Tap to capture";
			imgCp.Click += CapturePicture;
			cameraView.BringChildToFront (takeBtn);
			StartUpActivity.ToggleMainMenu();
		}
		private void CapturePicture(Object sender, EventArgs e)
		{
			// Capture is asynchronous: the image appears when PictureCallback.OnPictureTaken runs,
			// and the next tap on the image reopens the camera.
			preview.TakePicture (callback);
			imgCp.Click -= CapturePicture;
			imgCp.Click += HandleTakePhoto;
			takeBtn.Text = "Tap to take again";
			cameraView.BringChildToFront (takeBtn);
			StartUpActivity.ToggleMainMenu();
		}

		/// <summary>
		/// Show this instance.
		/// </summary>
		public void show(){
			Helper.Finish ();
			// Removing both handlers before adding one leaves exactly one HandleTakePhoto
			// subscription however often show is called, since removing an absent handler does
			// nothing.
			imgCp.Click -= CapturePicture;
			imgCp.Click -= HandleTakePhoto;
			imgCp.Click += HandleTakePhoto;
			takeBtn.Text = "Tap to take a picture";
			fileView.Visibility = ViewStates.Visible;
		}
		/// <summary>
		/// Hide this instance.
		/// </summary>
		public void hide(){
			cameraView.RemoveView (preview);
			takeBtn.Text = "Tap to take a picture";
			fileView.Visibility = ViewStates.Invisible;
		}
		
		private class PictureCallback : Java.Lang.Object, Android.Hardware.Camera.IPictureCallback
		{
			private ImageView view;
			private FrameLayout frame;
			public PictureCallback(ImageView v, FrameLayout f) {
				view = v;
				frame = f;
			}
			public void OnPictureTaken (byte[] data, Android.Hardware.Camera camera)
			{
				using (var imageStream = new MemoryStream (data)) {
					var options = new BitmapFactory.Options ();
					options.InPreferredConfig = Bitmap.Config.Rgb565;
					// Decoding at a reduced sample size with 16-bit RGB565 pixels avoids holding
					// the full-resolution capture in memory.
					options.InSampleSize = 5;
					options.InPurgeable = true;
					options.InInputShareable = true;
					var bitmap = BitmapFactory.DecodeByteArray (data, 0, data.Length, options);
					Matrix matrix = new Matrix ();
					// Rotates the decoded image a quarter turn to match the 90-degree display
					// orientation set on the preview.
					matrix.PostRotate (90);
					var rotBitmap = Bitmap.CreateBitmap (bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, true);
					view.SetImageBitmap (rotBitmap);
					data = null;
					frame.RemoveViewAt (1);
				}
			}
		}
	}
	public class CameraPreview : SurfaceView, ISurfaceHolderCallback {
		
		private ISurfaceHolder surface_holder;
		Android.Hardware.Camera camera;
		public CameraPreview(Context context) : base(context) {
			surface_holder = this.Holder;
			surface_holder.AddCallback (this);
			surface_holder.SetType (SurfaceType.PushBuffers);
		}
		
		public void SurfaceCreated(ISurfaceHolder holder) {
			// The camera is opened as soon as the surface exists. If attaching it to the surface
			// fails, it is released and left null, which SurfaceChanged and TakePicture check.
			camera = Android.Hardware.Camera.Open ();
			try {
				camera.SetPreviewDisplay (holder);
				camera.SetDisplayOrientation (90);
			} catch (Exception) {
				camera.Release ();
				camera = null;
			}
		}
		public void Stop() {
			if(camera != null) {
				camera.StopPreview ();
				camera.Release ();
			}
		}
		public void SurfaceDestroyed(ISurfaceHolder holder) {
			Stop ();
			camera = null;
		}
		
		/// <summary>
		/// Prefers a size whose aspect ratio is within 0.05 of the surface's and whose height is
		/// under 30 px off; otherwise it takes the closest height at any ratio. For a 1280x720
		/// surface, 1920x1080 is 360 px off and 640x480 fails the ratio, so 1280x720 wins. Null or
		/// empty input gives null.
		/// </summary>
		private Android.Hardware.Camera.Size GetOptimalPreviewSize (System.Collections.Generic.IList<Android.Hardware.Camera.Size> sizes, int w, int h)
		{
			double ASPECT_TOLERANCE = .05;
			double targetRatio = (double) w / h;
			if (sizes == null)
				return null;
			
			Android.Hardware.Camera.Size optimalSize = null;
			
			double minDiff = 30;
			int targetHeight = h;
			
			for (int i = 0; i < sizes.Count; i++) {
				Android.Hardware.Camera.Size size = sizes[i];
				double ratio = (double) size.Width / size.Height;
				if (System.Math.Abs (ratio - targetRatio) > ASPECT_TOLERANCE)
					continue;
				if (System.Math.Abs (size.Height - targetHeight) < minDiff) {
					optimalSize = size;
					minDiff = System.Math.Abs (size.Height - targetHeight);
				}
			}
			
			if (optimalSize == null) {
				minDiff = System.Double.MaxValue;
				for (int i = 0; i < sizes.Count; i++) {
					Android.Hardware.Camera.Size size = sizes[i];
					if (System.Math.Abs (size.Height - targetHeight) < minDiff) {
						optimalSize = size;
						minDiff = System.Math.Abs (size.Height - targetHeight);
					}
				}
			}
			return optimalSize;
		}

		public void SurfaceChanged(ISurfaceHolder holder, Android.Graphics.Format format, int w, int h) {
			// A camera whose setup failed in SurfaceCreated is null and gets no preview.
			if (camera == null)
				return;
			Android.Hardware.Camera.Parameters parameters = camera.GetParameters();
			System.Collections.Generic.IList<Android.Hardware.Camera.Size> sizes = parameters.SupportedPreviewSizes;
			Android.Hardware.Camera.Size optimalSize = GetOptimalPreviewSize(sizes, w, h);
			parameters.SetPreviewSize(optimalSize.Width, optimalSize.Height);
			camera.SetParameters (parameters);
			camera.StartPreview ();
		}
		public void TakePicture(Android.Hardware.Camera.IPictureCallback callback) {
			if (camera != null)
				camera.TakePicture (null, null, callback);
		}
	}
}
