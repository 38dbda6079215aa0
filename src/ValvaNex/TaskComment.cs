/*
 * Drives a comments tab for one task. bindData fills the header fields from a TaskItem and resets
 * the list, and loadComments swaps in a given list. The new-comment button posts the typed text
 * through WebServices.AddComment. On a "true" reply the comment is prepended locally rather than
 * reloaded.
 */
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using System.Json;
using Java.Lang;
using System;

namespace ValvaNex
{
    /// <summary>
    /// Wraps an existing view rather than inflating one; each property reads or writes a child view
    /// by id.
    /// </summary>
    public class TaskComment
    {
        private View commentsTab;
        private ListView commentList;
        private Activity con;
        /// <summary>
        /// Set by bindData and sent with each new comment, so bindData must run before a comment is
        /// posted.
        /// </summary>
        private int taskId;
        /// <summary>
        /// Replaced by bindData and loadComments; finishSubmitComment inserts into its items.
        /// </summary>
        private CommentItemAdapter ciAdp;
        
        public TaskComment(View td, Activity a)
        {
            commentsTab = td;
            con = a;

            //Load time log comments
            commentList = commentsTab.FindViewById<ListView>(Resource.Id.comments_comment_comments_lv);
            commentsTab.FindViewById<Button>(Resource.Id.comments_comment_newComment_btn).Click += HandleNewComment;
        }

        public string taskName
        {
            get { return commentsTab.FindViewById<TextView>(Resource.Id.comments_comment_taskName).Text; }
            set { commentsTab.FindViewById<TextView>(Resource.Id.comments_comment_taskName).Text = value; }
        }

        public string createBy
        {
            get { return commentsTab.FindViewById<TextView>(Resource.Id.comments_comment_creator).Text; }
            set { commentsTab.FindViewById<TextView>(Resource.Id.comments_comment_creator).Text = value; }
        }

        public string dueDate
        {
            get { return commentsTab.FindViewById<TextView>(Resource.Id.comments_comment_dueDate).Text; }
            set { commentsTab.FindViewById<TextView>(Resource.Id.comments_comment_dueDate).Text = value; }
        }

        public string priority
        {
            get { return commentsTab.FindViewById<TextView>(Resource.Id.comments_comment_priority).Text; }
            set { commentsTab.FindViewById<TextView>(Resource.Id.comments_comment_priority).Text = value; }
        }

        public string dueTime
        {
            get { return commentsTab.FindViewById<TextView>(Resource.Id.comments_comment_dueTime).Text; }
            set { commentsTab.FindViewById<TextView>(Resource.Id.comments_comment_dueTime).Text = value; }
        }

        public int progress
        {
            get { return commentsTab.FindViewById<ProgressBar>(Resource.Id.comments_comment_progress).Progress; }
            set { commentsTab.FindViewById<ProgressBar>(Resource.Id.comments_comment_progress).Progress = value; }
        }

        public string comment
        {
            get { return commentsTab.FindViewById<TextView>(Resource.Id.comments_comment_newComment_tv).Text; }
            set { commentsTab.FindViewById<TextView>(Resource.Id.comments_comment_newComment_tv).Text = value; }
        }

        public void bindData(TaskItem t)
        {
                taskId = t.itemID;
                taskName = t.JobTitle;
                createBy = t.createBy;
                dueDate = t.dueDate;
                // Priority is one-based: 1 picks the first priority_list entry. A value of 0, or
                // one past the array's length, throws.
                priority = con.Resources.GetStringArray(Resource.Array.priority_list)[t.Priority -1];
                dueTime = t.dueTime;
                progress = t.completion;
                // Reads progress back from the bar, so a value the bar clamps also shows clamped
                // here.
                commentsTab.FindViewById<TextView>(Resource.Id.comments_comment_progressBarText).Text = "Completion - "+progress+"%";
                // A fresh adapter drops any comments left from a previously bound task.
                ciAdp = new CommentItemAdapter(con, 0);
                commentList.Adapter = ciAdp;
                comment = string.Empty;
        }

       private void HandleNewComment(object sender, EventArgs e)
        {
            // Shows the indicator and a toast; finishSubmitComment closes the indicator on both of
            // its paths.
            Helper.Processing(con, string.Empty);
            Helper.msg(con, "Adding Comments");
            // The comment text is read from the input at send time.
            var newComment = new
            {
                taskId = taskId,
                tark_user_id = MainApplication.systemUserId,
                content = comment
            };

            // The token goes through Other._Other, as on the other task pages.
            WebServices.AddComment(MainApplication.systemUserId + string.Empty, MobileQuickBox.Other._Other(MainApplication.systemAccessToken), newComment, finishSubmitComment);
        }

       private void finishSubmitComment (bool isComp, string content)
        {
            // A reply other than "true" only closes the indicator; the typed text stays in the
            // box.
            if (isComp)
            {
                Helper.Finish();
                if (content.Equals("true"))
                {
                    // Index 0 puts the newest comment first. The comment is read here, before the
                    // UI-thread lambda clears it.
                    ciAdp.items.Insert(0, new Comment { Time = System.DateTime.Now.ToShortDateString(), Commentor = "Me", Content = comment });
                    // Reassigning the adapter on the UI thread makes the list show the inserted
                    // item.
                    con.RunOnUiThread(() => { commentList.Adapter = ciAdp; comment = string.Empty;  });
                }
            }

            else
            { Helper.Finish(); Helper.msg(con, "Timed out, please check your internet connection"); }
        }

        public void loadComments (List<Comment> comments, Activity a)
        {
            ciAdp = new CommentItemAdapter(a, comments);
            commentList.Adapter = ciAdp;
            Helper.SetDivider(commentList);
        }

        public void show()
        {
            commentsTab.Visibility = ViewStates.Visible;
        }

        public void hide()
        {
            // Invisible keeps the tab's layout space, unlike Gone.
            commentsTab.Visibility = ViewStates.Invisible;
        }
    }
}
