/*
 * Runs the main gate-control screen. It binds the list of saved NewButtonItem entries from
 * Settings to the view, tracks the selected entry, and turns user commands into relay openings,
 * status requests, camera playback and edit navigation. The constructor loads the saved language
 * and theme, builds the texts and design, and then subscribes to messenger messages. Those
 * messages rebuild the list, refresh text or theme, change the selection, toggle the menu and
 * record cancellation. Selecting an entry publishes menu and gate messages and requests its
 * status, unless simId equals previousSimId. Relay openings go over REST when the network is up
 * and fall back to a phone call otherwise. The REST callbacks show their dialogs on the main
 * thread. ProccessNewRegistration finishes adding a new gate in the background and handles push
 * re-registration on Android.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using GateControl.InitParams;
using GateControl.Messages;
using GateControl.Models;
using GateControl.Services;
using GateControl.Utils;
using GateControl.ViewModels.Bases;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;

namespace GateControl.ViewModels
{
  /// <summary>
  /// Screen view model built on MainViewModel with InitParameters; its state combines the bound
  /// properties below with the shared Settings store.
  /// </summary>
  public class MainScreenViewModel : MainViewModel<InitParameters>
  {
    /// <summary>
    /// Construction order matters: resources for Settings.SavedLanguage are loaded and the theme is
    /// applied before InitializeText and InitializeDesign read texts and design values.
    /// </summary>
    public MainScreenViewModel(IViewModelParams param) : base(param)
    {
      param.Builder.LoadResources(Settings.SavedLanguage.ToString());
      Theme(Settings.SavedTheme);
      InitializeText();
      InitializeDesign();
      IsEnabledGcBtnList = true;
      Settings.SavedNewButtonList = Settings.SavedNewButtonList;
      Settings.IsWaiting = false;
      // Each construction restarts the long-poll error count from 0.
      LongPollService.ErrorsCounter = 0;

      // The list is only built when saved entries exist; with an empty saved list GcButtonList
      // keeps its default null until a RefreshMainScreenListMessage arrives.
      if(Settings.SavedNewButtonList.Count > 0)
      {
        GcButtonList = new ObservableCollection<NewButtonItem>(Settings.SavedNewButtonList);
      }

      // Rebuild handler. It first removes entries with a repeated SimId, keeping the first
      // occurrence: saved SimIds [A, B, A] become [A, B] and are written back. Later
      // SingleOrDefault lookups by SimId depend on there being at most one entry per SimId.
      _token = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<RefreshMainScreenListMessage>(message =>
      {
        // remove dublicate
        Settings.SavedNewButtonList = Settings.SavedNewButtonList.GroupBy(nb => nb.SimId).Select(nb => nb.First())
                                              .ToList();

        // The bound collection is replaced with a new one built from the deduplicated list, and
        // IsMainScreenRefresh is raised.
        GcButtonList = new ObservableCollection<NewButtonItem>(Settings.SavedNewButtonList);
        IsMainScreenRefresh = true;

        // An unselect clears both simId and previousSimId, so the next selection of any entry,
        // even the one selected before, requests its status again.
        if(message.IsUnselect)
        {
          previousSimId = "";
          simId = "";
          SelectedNewButtonItem = null;
          IsMenuVisible = false;
          InvokeOnMainThread(() => { MessengerService.Publish(new MenuVisibleMessage(this, false)); });
        }

        // A non-empty SimId in the message reselects that entry. On Android this also publishes
        // SelectedGateMessage, which this view model's own subscription turns into a
        // SelectedItemExecute call.
        if(!message.SimId.Equals(""))
        {
          SelectedNewButtonItem = GcButtonList.Where(gc => gc.SimId == message.SimId).FirstOrDefault();

          if(SelectedNewButtonItem != null && SelectedNewButtonItem.IsMeniVisible)
          {
            InvokeOnMainThread(() => { MessengerService.Publish(new MenuVisibleMessage(this, true)); });

            if(CurrentPlatform == Enums.PlatformEnum.Android)
            {
              InvokeOnMainThread(() => { MessengerService.Publish(new SelectedGateMessage(this, SelectedNewButtonItem)); });
            }
          }
        }
      });

      _tokenText = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<RefreshMessage>(message => { Refresh(); });

      _tokenDesign = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<ChangeThemeMessage>(message => RefreshDesign());

      // Maps the gate carried by the message back to the stored entry with the same SimId, and
      // runs the normal selection path with it.
      _tokenSelectedGate = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<SelectedGateMessage>(message =>
        {
          if(message.NewButton != null)
          {
            var gc = Settings.SavedNewButtonList.SingleOrDefault(x => x.SimId == message.NewButton.SimId);
            SelectedItemExecute(gc);
          }
        }
      );

      _tokenVisible = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<MenuVisibleMessage>(message => { IsMenuVisible = message.Visible; });

      // Stores only the cancellation flag from CancelMessage in IsCancelExecute.
      _tokenInterruptProcess = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<CancelMessage>(message =>
      {
        IsCancelExecute = message.IsCanceled;
      });

      // These two subscriptions exist only on iOS, so their tokens stay null on other platforms.
      if(CurrentPlatform == Enums.PlatformEnum.iOS)
      {
        // Deselect clears the selection, which also hides the camera flags through the setter, and
        // re-enables the gate list.
        _tokenDeselectIos = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<IosDeselectMessage>(message =>
        {
          SelectedNewButtonItem = null;
          IsEnabledGcBtnList = true;
        });

        // Opens the doorbell camera URL in the player on the main thread, but only when
        // NetworkService reports a connection; otherwise an internet dialog is shown.
        _tokenIosShowCamera = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<IosDoorbellShowCameraMessage>(message =>
        {
          if(NetworkService.CheckInternet() == Enums.NetworkEnum.None)
          {
            DialogService.ShowDialogBox(SharedTextSource.GetText("Internet"), SharedTextSource.GetText("InternetText"));
          }
          else
          {
            InvokeOnMainThread(() => { defaultPlayer(message.CameraUrl); });
          }
        });
      }
    }

    /// <summary>
    /// Обработка новой регистрации
    /// </summary>
    public void ProccessNewRegistration()
    {
      // Only the first entry flagged IsNewGcAdd is processed; the else-if branch runs when no
      // entry has that flag.
      var newGc = Settings.SavedNewButtonList.Where(gc => gc.IsNewGcAdd).FirstOrDefault();

      if(newGc != null)
      {
        // Long polling is stopped before the registration request, and it is not restarted in this
        // method.
        LongPollService.StopService();

        InvokeOnMainThread(() =>
        {
          DialogService.ShowProgressBar(SharedTextSource.GetText("PleaseWaiting"));

          // The registration runs on a background task while the progress bar shown on the main
          // thread stays up. StartNew returns at once, so the code after the if/else chain does
          // not wait for this work.
          Task.Factory.StartNew(() =>
          {
            var resultNewGateControl = TellService.NewGC(newGc);

            // The success dialog, which appends the returned SimId, is shown only for a gate
            // flagged IsNotExistLocal.
            if(newGc.IsNotExistLocal)
            {
              DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("SuccessGateControlAdded") + resultNewGateControl.SimId);
            }

            // Rebuilds the saved list. The entry equal to newGc on IpAddress, Port, SimId and
            // Password is replaced by the object that NewGC returned. Every other entry has
            // IsNewGcAdd and IsNotExistLocal cleared, so for [X, newGc, Y] the result is [X',
            // result, Y'] with all flags false.
            var newSavedGateControls = new List<NewButtonItem>();

            foreach(var item in Settings.SavedNewButtonList)
            {
              if(item.IpAddress == newGc.IpAddress && item.Port == newGc.Port && item.SimId == newGc.SimId && item.Password == newGc.Password)
              {
                resultNewGateControl.IsNewGcAdd = false;
                resultNewGateControl.IsNotExistLocal = false;
                newSavedGateControls.Add(resultNewGateControl);
              }
              else
              {
                var item1 = item;
                item1.IsNewGcAdd = false;
                item1.IsNotExistLocal = false;
                newSavedGateControls.Add(item1);
              }
            }

            // The new list is stored before the refresh message is published, because the message
            // handler rebuilds the screen from Settings.
            Settings.SavedNewButtonList = newSavedGateControls;

            DialogService.HideProgressBar();

            // On Android with SavedIsReSendPushReg set, push registration is sent on this same
            // background task right after the gate is added.
            if(CurrentPlatform == Enums.PlatformEnum.Android && Settings.SavedIsReSendPushReg)
            {
              PushReg();
              DialogService.HideProgressBar();
            }

            // IsUnselect is false and the new gate's SimId is passed, so the refresh handler
            // reselects the newly added gate.
            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new RefreshMainScreenListMessage(this, false, newGc.SimId));
          });
        });
      }
      else if(CurrentPlatform == Enums.PlatformEnum.Android)
      {
        if(Settings.SavedIsReSendPushReg)
        {
          ReSendPushReg();
        }
      }

      // This check runs whichever branch above was taken, possibly while the background
      // registration is still in progress. The flag is cleared so the push dialog appears only
      // once.
      if(Settings.SaveIsTraditionalRegistration)
      {
        DialogService.ShowDialogBox(TextSource.GetText("PushHeader"), TextSource.GetText("PushText"));
        Settings.SaveIsTraditionalRegistration = false;
      }
    }

    /// <summary>
    /// Повторная отправка регистрации
    /// </summary>
    public void ReSendPushReg()
    {
      // The progress bar is shown on the main thread, and the network registration runs on a
      // background task that hides the bar when PushReg returns.
      InvokeOnMainThread(() =>
      {
        DialogService.ShowProgressBar(SharedTextSource.GetText("Processing"));

        Task.Factory.StartNew(() =>
        {
          PushReg();
          DialogService.HideProgressBar();
        });
      });
    }

    // Регистрация для получения сообщений
    private void PushReg()
    {
      // Registers push notifications for the first saved entry only; nothing is sent when the list
      // is empty. int.Parse throws a FormatException if that entry's Port is not numeric.
      var gc = Settings.SavedNewButtonList.FirstOrDefault();

      if(gc != null)
      {
        var pushItem = new PushItem()
        {
          IpAddress = gc.IpAddress,
          Port = int.Parse(gc.Port),
          SimId = gc.SimId,
          Password = "RP0",
          GateName = Enums.GateControlName.MeltatiaGC.ToString(),
          App_key = PushNotificationService.GetRegistrationId()
        };

        // The OS field is always set to Android here, and this method is only reached from Android
        // code paths in this class.
        pushItem.Oes = Enums.OSEnum.Android;

        TellService.PushNotificationRegistration(pushItem);
      }
    }

    /// <summary>
    /// Обновление дизайна
    /// </summary>
    private void RefreshDesign()
    {
      // Reapplies the saved theme before InitializeDesign so that the design values are rebuilt
      // against it; runs on ChangeThemeMessage.
      Theme(Settings.SavedTheme);
      InitializeDesign();
    }

    /// <summary>
    /// Обновить текст на экране
    /// </summary>
    private void Refresh()
    {
      InitializeText();
    }

    private void InitializeText()
    {
      // Each lambda is invoked immediately, so this is the same as calling GetText directly. Edit
      // and OpenGate come from SharedTextSource, and the camera labels come from TextSource. This
      // runs again on every RefreshMessage.
      Edit = new Func<string>(() => { return SharedTextSource.GetText("Edit"); })();
      OpenGate = new Func<string>(() => { return SharedTextSource.GetText("OpenGate"); })();
      FirstCamera = new Func<string>(() => { return TextSource.GetText("Camera1"); })();
      SecondCamera = new Func<string>(() => { return TextSource.GetText("Camera2"); })();
    }

    /// <summary>
    /// Each access to a command property creates a new MvxCommand. CallCommand1 and CallCommand2
    /// differ only in the relay index string passed to call.
    /// </summary>
    public MvxCommand CallCommand1
    {
      get { return new MvxCommand(CallExecute1); }
    }

    /// <summary>
    /// Вызов 1 реле
    /// </summary>
    private void CallExecute1()
    {
      call("1");
    }

    public MvxCommand CallCommand2
    {
      get { return new MvxCommand(CallExecute2); }
    }

    /// <summary>
    /// Вызов 2 реле
    /// </summary>
    private void CallExecute2()
    {
      call("2");
    }

    public MvxCommand GetStatusCommand
    {
      get { return new MvxCommand(GetStatusExecute); }
    }

    /// <summary>
    /// Получение статуса
    /// </summary>
    private void GetStatusExecute()
    {
      // Disables the gate list and starts the one-second re-enable timer without awaiting it, so
      // the rest of this method runs at once.
      IsEnabledGcBtnList = false;
      waitAsynchronouslyAsync();

      if(SelectedNewButtonItem != null)
      {
        // Replaces the selection with the stored entry that has the same SimId, so later steps use
        // saved data, and remembers that SimId in Settings.
        var nbl = Settings.SavedNewButtonList;
        var result = nbl.SingleOrDefault(x => x.SimId == SelectedNewButtonItem.SimId);

        SelectedNewButtonItem = result;

        Settings.SaveLastSelectedItemSimId = SelectedNewButtonItem.SimId;

        // Entries with neither IsGs1 nor IsGs2 get no status request: long polling is stopped and
        // the stored entry is sent in SendGateMessage instead.
        if(!SelectedNewButtonItem.IsGs1 && !SelectedNewButtonItem.IsGs2)
        {
          LongPollService.StopService();

          nbl = Settings.SavedNewButtonList;
          result = nbl.SingleOrDefault(x => x.SimId == SelectedNewButtonItem.SimId);

          MessengerService.Publish(new SendGateMessage(this, result));

          return;
        }

        InvokeOnMainThread(() =>
        {
          DialogService.ShowProgressBar(SharedTextSource.GetText("GetGateStateMessage"));

          // With a connection, long polling is started and asked for the selected gate's status. A
          // problem text reported by the long-poll service causes TellService's text to be
          // cleared.
          Task.Factory.StartNew(() =>
          {
            if(NetworkService.CheckInternet() != Enums.NetworkEnum.None)
            {
              LongPollService.StartService();
              LongPollService.GetStatus(SelectedNewButtonItem);

              if(!string.IsNullOrEmpty(LongPollService.ActProblemText))
              {
                TellService.ActProblemText = string.Empty;
              }
            }
            else
            {
              // Without a connection, polling stops, the progress bar is hidden and an internet
              // dialog is shown. iOS also receives SendGateMessage so its view is not left
              // waiting.
              LongPollService.StopService();
              InvokeOnMainThread(() =>
              {
                DialogService.HideProgressBar();
                DialogService.ShowDialogBox(SharedTextSource.GetText("Internet"), SharedTextSource.GetText("InternetText"));

                if(CurrentPlatform == Enums.PlatformEnum.iOS)
                {
                  nbl = Settings.SavedNewButtonList;
                  result = nbl.SingleOrDefault(x => x.SimId == SelectedNewButtonItem.SimId);

                  MessengerService.Publish(new SendGateMessage(this, result));
                }
              });
            }
          });
        });
      }
    }

    /// <summary>
    /// Кнопка может быть нажета раз в сек
    /// </summary>
    public async Task waitAsynchronouslyAsync()
    {
      // Leaves the gate list disabled for one second after a status request, which limits taps to
      // about one per second.
      await Task.Delay(1000);
      IsEnabledGcBtnList = true;
    }

    /// <summary>
    /// Исходящий вызов
    /// </summary>
    /// <param name="index">номер реле</param>
    public void call(string index)
    {
      // Without a selected gate, only an informational dialog is shown. Otherwise the relay
      // request is sent as a first attempt, with isResend false.
      if(SelectedNewButtonItem is null)
      {
        DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("OpenGcMainScreen"));
      }
      else
      {
        var selectedNewButtonItem = SelectedNewButtonItem;
        callBody(index, selectedNewButtonItem, false);
      }
    }

    /// <summary>
    /// Открытие создание запроса
    /// </summary>
    /// <param name="index">номер реле</param>
    /// <param name="selectedNewButtonItem">отобраный элемент((выбранные ворота)</param>
    /// <param name="isResend">повторная отправка</param>
    public void callBody(string index, NewButtonItem selectedNewButtonItem, bool isResend)
    {
      // The REST request is used only when NetworkService reports a connection; otherwise the gate
      // is opened by phone call. Int16.Parse throws for an index that is not numeric.
      if(NetworkService.CheckInternet() == Enums.NetworkEnum.None)
      {
        OpeningByCall(selectedNewButtonItem, index);
      }
      else
      {
        // The response callback captures selectedNewButtonItem, so a retry or call fallback
        // targets the same gate even if the selection changes while the request is running.
        App.RestServiceManager.SetRelayAsync(
          Int16.Parse(index),
          Helper.NewButtonItemConvert(selectedNewButtonItem),
          isResend,
          (gateIndex, errors, isExistReOpenedError) => { OpenGateResponseHandler(gateIndex, errors, isExistReOpenedError, selectedNewButtonItem); },
          (isShowLoadingScreen, loadingScreenText) => { OpenGateLoadingHandler(isShowLoadingScreen, loadingScreenText); });
      }
    }

    /// <summary>
    /// Открытие по звонку
    /// </summary>
    /// <param name="selectedNewButtonItem">Выбранные ворота</param>
    /// <param name="index">Номер реле</param>
    public void OpeningByCall(NewButtonItem selectedNewButtonItem, string index)
    {
      // Checks are made in this order: a SIM must be present, then the gate must have a phone
      // number. Only then is the user asked to confirm the call.
      if(!NetworkService.CheckSim())
      {
        DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("NotSentOpeningPulseNoSim"));
      }
      else if(string.IsNullOrEmpty(selectedNewButtonItem.GCPhoneNumber))
      {
        DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("NotSentOpeningPulseNoPhoneSet"));
      }
      else
      {
        DialogService.ShowConfirmDialogBox(
          (b) =>
          {
            if(b && selectedNewButtonItem != null)
            {
              // s is "#" escaped by Uri.EscapeDataString, which gives "%23".
              string s = Uri.EscapeDataString("#");

              // версии
              var mode = selectedNewButtonItem.GcMode == 1;
              var is2Relay = index == "2";
              var newFw = selectedNewButtonItem.DeviceFwVersion > TellService.OldFwVersion;

              // The prefix is added only when GcMode is 1, the index is "2" and DeviceFwVersion
              // exceeds TellService.OldFwVersion. In that case the dialled text is "%2331%23"
              // followed by the phone number; otherwise it is the plain number.
              var newFwText = mode && is2Relay && newFw ? s + 31 + s : string.Empty;

              SmsService.CallPhoneNumber(selectedNewButtonItem.GateName, newFwText + selectedNewButtonItem.GCPhoneNumber);
            }
          },
          SharedTextSource.GetText("InformationHeader"),
          SharedTextSource.GetText("NotSentOpeningPulse"),
          SharedTextSource.GetText("Confirm"),
          SharedTextSource.GetText("Cancel"));
      }
    }

    /// <summary>
    /// Callback for SetRelayAsync, marshalled to the main thread. An empty errors string means
    /// success, and the message is the success text followed by the gate number and ")".
    /// </summary>
    private void OpenGateResponseHandler(int gateNumber, string errors, bool isExistReOpenedError, NewButtonItem selectedNewButtonItem)
    {
      InvokeOnMainThread(() =>
      {
        if(errors.Length == 0)
        {
          DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("RelayModificationSuccess") + gateNumber + ")");
        }
        else
        {
          DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), errors);

          // When the service reports a re-open error, the user may confirm a retry, which calls
          // callBody with isResend true. Any other error shows the errors again and falls back to
          // opening by phone call.
          if(isExistReOpenedError)
          {
            DialogService.ShowConfirmDialogBox(
              (b) =>
              {
                if(b)
                {
                  callBody(gateNumber.ToString(), selectedNewButtonItem, true);
                }
              },
              (SharedTextSource.GetText("InformationHeader")),
              SharedTextSource.GetText("ConfirmationOfGateOpening"),
              SharedTextSource.GetText("Confirm"),
              SharedTextSource.GetText("Cancel"));
          }
          else
          {
            DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), errors);
            OpeningByCall(selectedNewButtonItem, gateNumber.ToString());
          }
        }
      });
    }

    /// <summary>
    /// Overload keyed by response status: OpeningPulseSent is reported as success. Any other status
    /// shows the message whose key Helper maps from the status, and then offers the phone-call
    /// fallback.
    /// </summary>
    private void OpenGateResponseHandler(Enums.ResponseStatusEnum responseStatus, NewButtonItem selectedNewButtonItem, string index)
    {
      InvokeOnMainThread(() =>
      {
        switch(responseStatus)
        {
          case Enums.ResponseStatusEnum.OpeningPulseSent:
            DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("SentOutOpeningPulse"));
            break;

          default:
            DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText(Helper.GetErrorMessageKeyFromResponseStatus(responseStatus)));
            OpeningByCall(selectedNewButtonItem, index);
            break;
        }
      });
    }

    /// <summary>
    /// On Android, a progress bar that is already shown is hidden before the new one is shown, so
    /// the loading text is replaced rather than stacked.
    /// </summary>
    private void OpenGateLoadingHandler(bool isShowLoadingScreen, string loadingScreenText)
    {
      InvokeOnMainThread(() =>
      {
        if(isShowLoadingScreen)
        {
          if(CurrentPlatform == Enums.PlatformEnum.Android)
          {
            DialogService.HideProgressBar();
          }

          DialogService.ShowProgressBar(loadingScreenText);
        }
        else
        {
          DialogService.HideProgressBar();
        }
      });
    }

    public MvxCommand ShowFirstCameraCommand
    {
      get { return new MvxCommand(ShowFirstCameraExecute); }
    }

    /// <summary>
    /// Both camera commands require a connection and pass the selected gate's first or second
    /// camera URL to defaultPlayer. The buttons are only made visible when that URL is set.
    /// </summary>
    private void ShowFirstCameraExecute()
    {
      if(NetworkService.CheckInternet() == Enums.NetworkEnum.None)
      {
        DialogService.ShowDialogBox(SharedTextSource.GetText("Internet"), SharedTextSource.GetText("InternetText"));
      }
      else
      {
        defaultPlayer(SelectedNewButtonItem.FirstCamera);
      }
    }

    public MvxCommand ShowSecondCameraCommand
    {
      get { return new MvxCommand(ShowSecondCameraExecute); }
    }

    private void ShowSecondCameraExecute()
    {
      if(NetworkService.CheckInternet() == Enums.NetworkEnum.None)
      {
        DialogService.ShowDialogBox(SharedTextSource.GetText("Internet"), SharedTextSource.GetText("InternetText"));
      }
      else
      {
        defaultPlayer(SelectedNewButtonItem.SecondCamera);
      }
    }

    /// <summary>
    /// Запуск плеера по умолчанию, если не задан URL адресс камеры, 
    /// запускается диалог предуприждения с текстом
    /// </summary>
    public void defaultPlayer(string camera)
    {
      // A non-empty URL opens the SC screen. On iOS, Username and Pwd are passed as null;
      // elsewhere they are empty strings and the URL is also saved to Settings.SavedCamUrl. An
      // empty or null URL shows the BadUrl message.
      if(!string.IsNullOrEmpty(camera))
      {
        // Для ios
        if(CurrentPlatform == Enums.PlatformEnum.iOS)
        {
          InitParameters iosInitParam = new InitParameters
          {
            Url = camera,
            Username = null,
            Pwd = null
          };

          NavigationService.getInstance().ShowViewModel(Enums.ViewModelTypeEnum.SC, iosInitParam);
        }
        else
        {
          InitParameters androidInitParam = new InitParameters
          {
            Url = camera, Username = string.Empty, Pwd = string.Empty
          };

          NavigationService.getInstance().ShowViewModel(Enums.ViewModelTypeEnum.SC, androidInitParam);

          Settings.SavedCamUrl = camera;
        }
      }
      else
      {
        DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("BadUrl"));
      }
    }

    public MvxCommand EditCommand
    {
      get { return new MvxCommand(EditExecute); }
    }

    /// <summary>
    /// Нажата кнопка редактировать
    /// </summary>
    private void EditExecute()
    {
      // The selected gate is passed to the NCB screen as a JSON string in NewButtonJson,
      // serialized with Newtonsoft.Json, rather than as an object.
      if(SelectedNewButtonItem is null)
      {
        DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("EditGcMainScreen"));
      }
      else
      {
        var newButtonJson = JsonConvert.SerializeObject(SelectedNewButtonItem);
        InitParameters initParam = new InitParameters
        {
          NewButtonJson = newButtonJson
        };

        NavigationService.getInstance().ShowViewModel(Enums.ViewModelTypeEnum.NCB, initParam);
      }
    }

    public MvxCommand<NewButtonItem> SelectedItemCommand
    {
      get { return new MvxCommand<NewButtonItem>(SelectedItemExecute); }
    }

    /// <summary>
    /// Обновление данных по вороте
    /// </summary>
    private void SelectedItemExecute(NewButtonItem item_)
    {
      // An entry already marked IsSelected returns at once. Otherwise the selection is replaced by
      // the stored entry with the same SimId, or by null if no entry matches.
      try
      {
        if(item_.IsSelected)
        {
          return;
        }

        var newButtonList = Settings.SavedNewButtonList;
        var newButtonItem = item_ != null ? newButtonList.SingleOrDefault(x => x.SimId == item_.SimId) : null;
        SelectedNewButtonItem = newButtonItem;

        if(newButtonItem is null)
        {
          IsMenuVisible = false;
          MessengerService.Publish(new MenuVisibleMessage(this, false));
        }
        else
        {
          // Publishes the menu visibility, then the entry's position in the saved list together
          // with its GCSchemeList, and copies the entry's four gate flags onto the screen.
          simId = newButtonItem.SimId;
          IsMenuVisible = newButtonItem.IsMeniVisible;

          MessengerService.Publish(new MenuVisibleMessage(this, newButtonItem.IsMeniVisible));

          int buttonWithoutDoorbellPosition = newButtonList.IndexOf(newButtonItem);
          List<EntrySchemeItem> listOfGateItems = newButtonItem.GCSchemeList;

          MessengerService.Publish(new SelectedGateControlMessage(this, buttonWithoutDoorbellPosition, newButtonItem, listOfGateItems));

          IsVisibleBGate = newButtonItem.IsVisibleBGate;
          IsVisibleLGate = newButtonItem.IsVisibleLGate;
          IsOpenBGate = newButtonItem.IsOpenBGate;
          IsOpenLGate = newButtonItem.IsOpenLGate;

          // только на обновление статуса
          if(simId == previousSimId)
          {
            if(CurrentPlatform == Enums.PlatformEnum.iOS)
            {
              MessengerService.Publish(new SendGateMessage(this, SelectedNewButtonItem));
            }

            return;
          }

          // The status request runs on a background task. previousSimId is updated only if
          // GetStatusCommand.Execute returns without throwing, so after a failure the next tap on
          // the same gate tries again.
          InvokeOnMainThread(() =>
          {
            Task.Factory.StartNew(() =>
            {
              try
              {
                GetStatusCommand.Execute(SelectedNewButtonItem);
                previousSimId = SelectedNewButtonItem.SimId;
              }
              catch(Exception)
              {
                IsMenuVisible = false;
                MessengerService.Publish(new MenuVisibleMessage(this, false));
              }
            });
          });
        }
      }
      catch(Exception)
      {
        IsMenuVisible = false;
        MessengerService.Publish(new MenuVisibleMessage(this, false));
      }

      // Runs after both the normal path and the catch. The flag is true when DeviceFwVersion is at
      // least 8000: 8000 gives true and 7999 gives false.
      if(SelectedNewButtonItem != null)
      {
        MessengerService.Publish(new RefreshLeftMenuMessage(this, SelectedNewButtonItem.DeviceFwVersion >= 8000));
      }
    }

    #region TokenDeclaration

    /// <summary>
    /// The MvvmCross messenger holds subscriptions weakly by default, so each handler stays active
    /// only while its token is referenced by these fields.
    /// </summary>
    private MvxSubscriptionToken _token;
    private MvxSubscriptionToken _tokenText;
    private MvxSubscriptionToken _tokenDesign;
    private MvxSubscriptionToken _tokenVisible;
    private MvxSubscriptionToken _tokenSelectedGate;
    private MvxSubscriptionToken _tokenInterruptProcess;
    private MvxSubscriptionToken _tokenDeselectIos;
    private MvxSubscriptionToken _tokenIosShowCamera;

    #endregion

    /// <summary>
    /// Plain public field, set true by the list-refresh handler; it raises no property-change
    /// notification.
    /// </summary>
    public bool IsMainScreenRefresh = false; // для явного обновления при возврате назад

    #region Fields

    /// <summary>
    /// Backing fields for the bound properties below; each is assigned only through its property in
    /// this class.
    /// </summary>
    private string _edit;
    private string _openGate;
    private bool _isVisibleBGate;
    private bool _isVisibleLGate;
    private bool _isOpenBGate;
    private bool _isOpenLGate;
    private string _firstCamera;
    private string _secondCamera;

    private NewButtonItem _selectedNewButtonItem;
    private ObservableCollection<NewButtonItem> _gcButtonList;

    private bool _isVisibleCameraPanel;
    private bool _isVisibleFirstCameraButton;
    private bool _isVisibleSecondCameraButton;
    private bool _isEnabledGcBtnList;

    #endregion

    #region Properties

    /// <summary>
    /// Every setter below assigns its value and raises PropertyChanged unconditionally, even when
    /// the value is unchanged.
    /// </summary>
    public string Edit
    {
      get { return _edit; }
      set
      {
        _edit = value;
        RaisePropertyChanged(() => Edit);
      }
    }

    public string OpenGate
    {
      get { return _openGate; }
      set
      {
        _openGate = value;
        RaisePropertyChanged(() => OpenGate);
      }
    }

    public bool IsVisibleBGate
    {
      get { return _isVisibleBGate; }
      set
      {
        _isVisibleBGate = value;
        RaisePropertyChanged(() => IsVisibleBGate);
      }
    }

    public bool IsVisibleLGate
    {
      get { return _isVisibleLGate; }
      set
      {
        _isVisibleLGate = value;
        RaisePropertyChanged(() => IsVisibleLGate);
      }
    }

    public bool IsOpenBGate
    {
      get { return _isOpenBGate; }
      set
      {
        _isOpenBGate = value;
        RaisePropertyChanged(() => IsOpenBGate);
      }
    }

    public bool IsOpenLGate
    {
      get { return _isOpenLGate; }
      set
      {
        _isOpenLGate = value;
        RaisePropertyChanged(() => IsOpenLGate);
      }
    }

    public string FirstCamera
    {
      get { return _firstCamera; }
      set
      {
        _firstCamera = value;
        RaisePropertyChanged(() => FirstCamera);
      }
    }

    public string SecondCamera
    {
      get { return _secondCamera; }
      set
      {
        _secondCamera = value;
        RaisePropertyChanged(() => SecondCamera);
      }
    }

    /// <summary>
    /// Besides storing the value, the setter derives the camera flags. Both URLs set shows the
    /// panel and both buttons; only one URL shows the panel and that button; no URL or a null
    /// selection hides all three.
    /// </summary>
    public NewButtonItem SelectedNewButtonItem
    {
      get { return _selectedNewButtonItem; }
      set
      {
        _selectedNewButtonItem = value;
        RaisePropertyChanged(() => SelectedNewButtonItem);

        if(value != null)
        {
          if(!string.IsNullOrEmpty(value.FirstCamera) && !string.IsNullOrEmpty(value.SecondCamera))
          {
            IsVisibleCameraPanel = true;
            IsVisibleFirstCameraButton = true;
            IsVisibleSecondCameraButton = true;
          }
          else if(!string.IsNullOrEmpty(value.FirstCamera))
          {
            IsVisibleCameraPanel = true;
            IsVisibleFirstCameraButton = true;
            IsVisibleSecondCameraButton = false;
          }
          else if(!string.IsNullOrEmpty(value.SecondCamera))
          {
            IsVisibleCameraPanel = true;
            IsVisibleSecondCameraButton = true;
            IsVisibleFirstCameraButton = false;
          }
          else
          {
            IsVisibleCameraPanel = false;
            IsVisibleFirstCameraButton = false;
            IsVisibleSecondCameraButton = false;
          }
        }
        else
        {
          IsVisibleCameraPanel = false;
          IsVisibleFirstCameraButton = false;
          IsVisibleSecondCameraButton = false;
        }
      }
    }

    /// <summary>
    /// The collection is always replaced as a whole, and the change is signalled through this
    /// property rather than through collection events.
    /// </summary>
    public ObservableCollection<NewButtonItem> GcButtonList
    {
      get { return _gcButtonList; }
      set
      {
        _gcButtonList = value;
        RaisePropertyChanged(() => GcButtonList);
      }
    }

    public bool IsVisibleCameraPanel
    {
      get { return _isVisibleCameraPanel; }
      set
      {
        _isVisibleCameraPanel = value;
        RaisePropertyChanged(() => IsVisibleCameraPanel);
      }
    }

    public bool IsVisibleFirstCameraButton
    {
      get { return _isVisibleFirstCameraButton; }
      set
      {
        _isVisibleFirstCameraButton = value;
        RaisePropertyChanged(() => IsVisibleFirstCameraButton);
      }
    }

    public bool IsVisibleSecondCameraButton
    {
      get { return _isVisibleSecondCameraButton; }
      set
      {
        _isVisibleSecondCameraButton = value;
        RaisePropertyChanged(() => IsVisibleSecondCameraButton);
      }
    }

    /// <summary>
    /// Cleared by GetStatusExecute and set again by the one-second timer, by the iOS deselect
    /// message and by the constructor.
    /// </summary>
    public bool IsEnabledGcBtnList
    {
      get { return _isEnabledGcBtnList; }
      set
      {
        _isEnabledGcBtnList = value;
        RaisePropertyChanged(() => IsEnabledGcBtnList);
      }
    }

    #endregion

    /// <summary>
    /// simId holds the last selected gate's SimId, and previousSimId holds the SimId whose status
    /// request last completed. Their equality makes SelectedItemExecute skip a new status request,
    /// and an unselect refresh clears both.
    /// </summary>
    public string simId = "";
    public string previousSimId = "";
  }
}
