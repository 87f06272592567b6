/*
 * Shows a dialog for attaching the newest message of the current local file to an AddressBook or
 * Opportunity record, then saves it. Load must run first: it records the entity's ID, shows its
 * name and icon, and fills the body with the file's text. To build that text, tab-indented lines
 * and a trailing reply header are dropped and the result is cut to 200 characters. SaveAction
 * copies the UI values and then works on a background task. That task stores a Message under a new
 * ID, optionally stores the whole file as a document pointing to that message, and finally closes
 * this window and then its owner.
 */
using DocumentManager.Core;
using DocumentManager.Forms;
using NLog;
using AlvaFen;
using AlvaFen.Core;
using AlvaFen.Database;
using AlvaFen.Database.EntityModel;
using AlvaFen.Database.Torlevia;
using static AlvaFen.Entities.VirtualEntities;
using AlvaFen.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DocumentManager.Controls
{
  /// <summary>
  /// Interaction logic for TopicWindow.xaml
  /// </summary>
  public partial class TopicWindow : Window
  {
    /// <summary>
    /// Load sets only one of these two IDs, matching the entity's type, and leaves the other null;
    /// saveMessage writes both.
    /// </summary>
    private string addID;        // AddressBook ID
    private string optyID;       // Opportunity ID

    public TopicWindow()
    {
      InitializeComponent();
      Loaded += TopicWindow_Loaded;
      loadstaticlang();
    }
    /// <summary>
    /// Prefers the name from LocalContent.GetFileName and falls back to the last segment of the
    /// local file path.
    /// </summary>
    protected string FileName
    {
      get { return LocalContent.GetFileName(null) ?? System.IO.Path.GetFileName(LocalContent.GetFilePath(null, true)); }
    }
    private void TopicWindow_Loaded(object sender, RoutedEventArgs e)
    {

    }
    /// <summary>
    /// The type checks need an exact match, so a subclass sets neither ID. Name and Icon are bound
    /// at runtime through dynamic, so the entity must expose both.
    /// </summary>
    public void Load(object entity)
    {
      // примонтируем сущность
      if (entity.GetType() == typeof(AddressBook))
      {
        var entityadd = (AddressBook)entity;
        addID = entityadd.ID;
      }
      else if (entity.GetType() == typeof(Opportunity))
      {
        var entityopty = (Opportunity)entity;
        optyID = entityopty.ID;
      }
      // монтируем имя записи
      lblEntityValueLinked.Content = getHandledText(((dynamic)entity).Name);
      imgIconEntity.Source = ((dynamic)entity).Icon;
      // выгрузим содержимое файла-письма и перепишем его содержимое
      tbxTopicBody.Text = cuttextspecial(extractNewestMessage(getTextFromFile()), 200, out int realCharCount);
      cbxAsAttachment.IsEnabled = !string.IsNullOrEmpty(tbxTopicBody.Text);
      cbxAsAttachment.IsChecked = realCharCount > 200;
    }
    private string getHandledText(string text)
    {
      if (!string.IsNullOrEmpty(text))
        return text;
      else
        return "---";
    }
    private string getTextFromFile()
    {
      return System.IO.File.ReadAllText(LocalContent.GetFilePath(null, true));
    }
    public void SaveAction()
    {
      // These controls are read here, on the UI thread, because the worker task below must not
      // touch them.
      bool ischecked = cbxAsAttachment.IsChecked.Value;
      string message = new ConversionsHelperBase().OutlookStringToInternal(tbxTopicBody.Text);

      // Включаем показ прелоадера внутри модали
      loader.Visibility = System.Windows.Visibility.Visible;

      System.Threading.Tasks.Task.Factory.StartNew(() =>
      {
        try
        {
          // This one ID keys the Message and is also stored as the document's MessageID.
          string id = LocalContent.GetpGuid().NewGuid();

          // A null answer counts as granted; only an explicit false stops the save. The finally
          // block still runs RemoveDBAccess on that early return.
          bool? isok = LocalContent.AccessGranted(null, true, false);
          if (isok != null)
            if (isok.Value == false)
              return;

          LocalContent.GetDBAccess(true);

          // The file is attached only when the message was stored successfully.
          if (saveMessage(id, message))
            if (ischecked)
              saveDocAndFile(id);

          // Both closes go through the Dispatcher. The owner is closed about 500 ms after this
          // window.
          Dispatchit(() => Close(), System.Windows.Threading.DispatcherPriority.DataBind);
          System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
          sw = new System.Diagnostics.Stopwatch();
          sw.Start();
          while (sw.ElapsedMilliseconds < 500)
          {
            System.Threading.Thread.Sleep(50);
          }
          sw.Stop();
          Dispatchit(() => Owner.Close(), System.Windows.Threading.DispatcherPriority.DataBind);
        }
        catch (Exception ex)
        {
          // Any failure in the steps above, including a non-numeric user ID in saveMessage, ends
          // here: it is logged and a generic popup is shown.
          LocalContent.GetLogger().LogIt(ex, LogLevel.Error);
          LocalContent.GetPopups(null, false).ShowMessageCannotDoThisAction();
        }
        finally
        {
          LocalContent.RemoveDBAccess(true);
        }
      }
      );
    }
    private bool saveMessage(string ID, string message)
    {
      // save message
      AlvaFen.Database.EntityModel.Message mes = new AlvaFen.Database.EntityModel.Message(); ;
      mes.ID = ID;
      mes.AddressBookID = addID;
      mes.OpPtYID = optyID;
      mes.OwnerID = int.Parse(LocalContent.GetCurrentUserID(false));
      mes.Modified = DateTime.UtcNow;
      mes.Created = DateTime.UtcNow;
      // The whole edited body goes into Subject.
      mes.Subject = message;

      return LocalContent.GetActiveCControler(false).DataSources.PStorage.SetMessage(mes);
    }
    private bool saveDocAndFile(string messageID)
    {
      string filename = System.IO.Path.GetFileNameWithoutExtension(FileName);
      var udoc = new AlvaFen.Database.EntityModel.UpTimeDocuments();

      // The callback reports whether storage already has a document with the candidate name.
      // UniqNameFinder gets it together with the base name, passed by ref, and the original
      // extension is added back afterwards.
      Func<string, bool> myAction = (name) =>
      {
        udoc = LocalContent.GetActiveCControler(false).DataSources.PStorage.GetDocumentByFileName(name);
        return udoc != null;
      };

      LocalContent.GetFileHelper().UniqNameFinder(ref filename, myAction, false);

      filename += System.IO.Path.GetExtension(FileName);

      var uFile = new AlvaFen.Database.EntityModel.UpTimeFiles();
      uFile.ID = LocalContent.GetpGuid().NewGuid();
      // udoc is rebuilt here because the probe lambda overwrote it with whatever lookup result
      // came last.
      udoc = new UpTimeDocuments();
      udoc.ID = LocalContent.GetpGuid().NewGuid();
      udoc.FileID = uFile.ID;
      udoc.Created = DateTime.UtcNow;
      udoc.Position = 0;
      udoc.MessageID = messageID;
      udoc.StageID = null;
      // The file is read again from disk at save time and prefixed by the AMF3 convertor, so
      // FileSize below counts the prefixed bytes.
      uFile.Content = LocalContent.GetAMF3ByteConvertor().AddAMF3ByteArrayPrefixBytes(LocalContent.GetFileHelper().ReadFileToBytes(LocalContent.GetFilePath(null, true)));
      udoc.Filename = filename;
      udoc.FileSize = uFile.Content.Count();
      udoc.Modified = DateTime.UtcNow;
      udoc.IsDeleted = 0;

      return LocalContent.GetActiveCControler(false).DataSources.PStorage.SetDocumentAndFile(udoc, uFile, udoc.ID, uFile.ID);
    }
    protected void Dispatchit(Action act, System.Windows.Threading.DispatcherPriority dispatcherpriority = System.Windows.Threading.DispatcherPriority.DataBind)
    {
      // BeginInvoke queues the action and returns without waiting for it to run.
      Dispatcher.BeginInvoke(act, dispatcherpriority);
    }
    private void loadstaticlang()
    {
      // костыль для смены языка
      #region
      Title = LocalContent.GetLanguageHelper().GetControlText("TopicWindowTitle");
      lblTopic.Content = LocalContent.GetLanguageHelper().GetControlText("lblTopic");
      btnCancel.Content = LocalContent.GetLanguageHelper().GetControlText("btnCancel");
      btnSave.Content = LocalContent.GetLanguageHelper().GetControlText("btnSave");
      cbxAsAttachment.Content = LocalContent.GetLanguageHelper().GetControlText("cbxAsAttachment");
      #endregion
    }
    /// <summary>
    /// Trims both ends; whitespace-only text returns empty with a count of 0. maxcharcount must be
    /// at least the ending's length, or Substring gets a negative length.
    /// </summary>
    private string cuttextspecial(string text, int maxcharcount, out int realcharCount, string endingstring = "...")
    {
      realcharCount = 0;
      if (string.IsNullOrEmpty(text.TrimStart().TrimEnd()))
        return string.Empty;

      string modifStr = text.TrimStart().TrimEnd();
      realcharCount = modifStr.Count();

      if (realcharCount > maxcharcount)
        modifStr = modifStr.Substring(0, maxcharcount - endingstring.Count()) + endingstring;

      return modifStr;
    }
    /// <summary>
    /// Lines starting with a tab are treated as quoted and dropped. If none were dropped, the lines
    /// are rejoined unchanged.
    /// </summary>
    private string extractNewestMessage(string rawtext)
    {
      var listSimpleStringReturned = new List<string>();
      string strLine = null;
      var sr = new System.IO.StringReader(rawtext);
      int linescount = 0;
      while ((strLine = sr.ReadLine()) != null)
      {
        if (!strLine.StartsWith("\t"))
          listSimpleStringReturned.Add(strLine);
        linescount++;
      }
      var count = listSimpleStringReturned.Count;
      if (linescount == count)
        return string.Join(Environment.NewLine, listSimpleStringReturned.ToArray());

      // Walking backwards, empty lines are removed, and the first line ending in ':' with an empty
      // line just above it is removed together with that blank. For example, ["Hi", "", "X
      // wrote:"] becomes ["Hi"]. At i = 0, strindex points at the line itself, which is non-empty,
      // so it never matches.
      bool continueEnough = false;
      for (int i = listSimpleStringReturned.Count - 1; i >= 0; i--)
      {
        // пустота разрешена чутка в середине, например шапка имеет разрывы пустоты
        if (string.IsNullOrEmpty(listSimpleStringReturned[i]))
        {
          listSimpleStringReturned.RemoveAt(i);
          continue;
        }
        if (!continueEnough)
        {
          // с двух сторон
          var strindex = i <= 0 ? 0 : i - 1;
          if (string.IsNullOrEmpty(listSimpleStringReturned[strindex]))
          {
            if (listSimpleStringReturned[i].TrimEnd().LastOrDefault() == ':')
            {
              listSimpleStringReturned.RemoveAt(i);
              listSimpleStringReturned.RemoveAt(i - 1);
              continueEnough = true;
              break;
            }
          }
        }
      }
      return string.Join(Environment.NewLine, listSimpleStringReturned.ToArray());
    }
    #region subscribed events

    private void btnSave_Click_1(object sender, RoutedEventArgs e)
    {
      SaveAction();
    }

    private void btnCancel_Click_1(object sender, RoutedEventArgs e)
    {
      Close();
    }
    private void Window_SizeChanged_1(object sender, SizeChangedEventArgs e)
    {
    }
    private void Window_KeyDown_1(object sender, KeyEventArgs e)
    {
      // Escape works like Cancel.
      if (e.Key == Key.Escape)
      {
        Close();
      }
    }
    #endregion subscribed events

  }
}
