/*
 * Collects a new player's user name, school name, school suffix, region and birthday month and
 * day, checks them, and sends them to the server. Start wires every input control so that each
 * edit is written into the shared inputData. InitData needs Start to have created inputData; it
 * fills in random default names, resets the selections and stores the success callback. The
 * confirm button runs Validate and, if it passes, opens a confirmation dialog whose confirm action
 * is Request. Request records the birthday locally and posts a user update through NetworkManager,
 * then calls the stored callback on success or shows an error dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;
using System;
using Minerel.Manager;
using Minerel.Network;
using Minerel.Scene;
using UniRx.Triggers;
using UniRx;
using UnityEngine.EventSystems;

namespace Minerel.Tutorial
{
    public class RegisterPlayerData : MonoBehaviour
    {
        /// <summary>
        /// ValidateText checks the school name against this limit, counting only the name text from
        /// inputData, so the chosen suffix is not included.
        /// </summary>
        private const int SchoolNameLengthLimit = 8;
        private const int UserNameLengthLimit = 10;
        /// <summary>
        /// Only month and day are entered, so the date is built in this fixed year; 2000 is a leap
        /// year, so 29 February forms a valid DateTime.
        /// </summary>
        private const int birthdayYearDefault = 2000;

        [SerializeField] private InputField userName;
        [SerializeField] private InputField schoolName;
        [SerializeField] private ComboBoxSchoolSuffix schoolSuffixes;
        [SerializeField] private ComboBoxLocal locals;
        [SerializeField] private ComboBoxMonth monthComboBox;
        [SerializeField] private ComboBoxDay dayComboBox;
        [SerializeField] private Button confirmButton;

        /// <summary>
        /// Holds the current value of every field; the listeners in Start keep it updated, Validate
        /// reads it and ShowConfirmDialog hands it to the dialog.
        /// </summary>
        private RegisterPlayerDataConfirmDialog.InputData inputData;
        /// <summary>
        /// Set by InitData and attached to the network request's success event in Request.
        /// </summary>
        private Action onSuccess;

        private void Start()
        {
            // The combo boxes stay in init mode while their handlers are attached and leave it on
            // the last line of this method.
            SetComboBoxesIsInit(true);

            // InitData writes into this object, so calling InitData before Start has run would hit
            // a null reference.
            inputData = new RegisterPlayerDataConfirmDialog.InputData();

            // Each typed change is passed through NgWords.RemoveNgWord, stored, and written back
            // to the field. Writing the filtered text raises this listener again with that text,
            // and the repeat stops once filtering leaves the text unchanged, because InputField
            // ignores a text it already holds.
            userName.onValueChanged.AddListener(msg =>
                {
                    var changeStr = NgWords.RemoveNgWord(msg);
                    inputData.userName = changeStr;
                    userName.text = changeStr;
                }
            );

            // Re-filters only when Return or keypad Enter was pressed in the same frame the edit
            // ended; ending the edit by clicking away keeps the value the change listener stored.
            userName.onEndEdit.AddListener(msg =>
                {
                    if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
                    {
                        var changeStr = NgWords.RemoveNgWord(msg);
                        inputData.userName = changeStr;
                        userName.text = changeStr;
                    }
                }
            );


            // Validate reads the school name from inputData rather than from the field, so this
            // listener is the only thing that makes the typed school name visible to it.
            schoolName.onValueChanged.AddListener(msg =>
                {
                    var changeStr = NgWords.RemoveNgWord(msg);
                    inputData.schoolName = changeStr;
                    schoolName.text = changeStr;
                }
            );

            schoolName.onEndEdit.AddListener(msg =>
                {
                    if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
                    {
                        var changeStr = NgWords.RemoveNgWord(msg);
                        inputData.schoolName = changeStr;
                        schoolName.text = changeStr;
                    }
                }
            );

            // Text that does not parse as an integer stores 0, because int.TryParse sets its out
            // value to 0 on failure.
            monthComboBox.OnValueChangedEvent = (msg) =>
                {
                    int.TryParse(msg, out var value);
                    inputData.monthValue = value;
                };

            monthComboBox.OnEndEditEvent = (msg) =>
                {
                    int.TryParse(msg, out var value);
                    inputData.monthValue = value;
                };
            
            dayComboBox.OnValueChangedEvent = (msg) =>
                {
                    int.TryParse(msg, out var value);
                    inputData.dayValue = value;
                };

            dayComboBox.OnEndEditEvent = (msg) =>
                {
                    int.TryParse(msg, out var value);
                    inputData.dayValue = value;
                };

            // Both the suffix text and the selected index are stored; Validate checks this index,
            // while Request sends the combo box's own SelectedIndex.
            schoolSuffixes.OnValueChangedEvent = msg =>
                {
                    inputData.schoolSuffix = msg;
                    inputData.schoolSuffixIndex = schoolSuffixes.SelectedIndex;
                };

            schoolSuffixes.OnEndEditEvent = msg =>
                {
                    inputData.schoolSuffix = msg;
                    inputData.schoolSuffixIndex = schoolSuffixes.SelectedIndex;
                };

            locals.OnValueChangedEvent = msg =>
                {
                    inputData.localName = msg;
                    inputData.localIndex = locals.SelectedIndex;
                };

            locals.OnEndEditEvent = msg =>
                {
                    inputData.localName = msg;
                    inputData.localIndex = locals.SelectedIndex;
                };

            // A failed validation does nothing more here; any error dialog comes from the check
            // methods.
            confirmButton.OnOneClick(() =>
            {
                if (Validate())
                {
                    ShowConfirmDialog();
                }
            });

            // The same sound plays when a text field gains focus and whenever a combo box list
            // view is enabled, which happens again each time the list is reopened.
            userName.OnSelectAsObservable().Subscribe(_ =>
            {
                PersistentSingleton<AudioManager>.I.PlaySe("se_006");
            });

            schoolName.OnSelectAsObservable().Subscribe(_ =>
            {
                PersistentSingleton<AudioManager>.I.PlaySe("se_006");
            });

            schoolSuffixes.ListView.OnEnableAsObservable().Subscribe(_ =>
            {
                PersistentSingleton<AudioManager>.I.PlaySe("se_006");
            });

            locals.ListView.OnEnableAsObservable().Subscribe(_ =>
            {
                PersistentSingleton<AudioManager>.I.PlaySe("se_006");
            });

            monthComboBox.ListView.OnEnableAsObservable().Subscribe(_ =>
            {
                PersistentSingleton<AudioManager>.I.PlaySe("se_006");
            });

            dayComboBox.ListView.OnEnableAsObservable().Subscribe(_ =>
            {
                PersistentSingleton<AudioManager>.I.PlaySe("se_006");
            });

            SetComboBoxesIsInit(false);
        }

        /// <summary>
        /// Must run after Start, since it writes into inputData. The combo boxes are reset to index
        /// 0, and their displayed texts are copied straight into inputData.
        /// </summary>
        public void InitData(Action onSuccess)
        {
            RegisterPlayerDataDefault rpdDefaultSchoolName = new RegisterPlayerDataDefault();
            var defaultSchoolName = rpdDefaultSchoolName.GetRandomSchoolDefaultName();

            RegisterPlayerDataDefault rpdDefaultUserName = new RegisterPlayerDataDefault();
            var defaultUserName = rpdDefaultUserName.GetRandomUserDefaultName();

            // Setting text raises the change listeners from Start, which filter these random
            // defaults and store them in inputData.userName and inputData.schoolName.
            userName.text = defaultUserName;

            schoolName.text = defaultSchoolName;
            schoolSuffixes.SelectedIndex = 0;
            locals.SelectedIndex = 0;
            monthComboBox.SelectedIndex = 0;
            dayComboBox.SelectedIndex = 0;

            inputData.schoolSuffix = schoolSuffixes.InputText.text;
            inputData.localName = locals.InputText.text;
            
            // Parsed the same way as the listeners do, so a non-numeric display text gives 0.
            int.TryParse(monthComboBox.InputText.text, out var month);
            inputData.monthValue = month;
            
            int.TryParse(dayComboBox.InputText.text, out var day);
            inputData.dayValue = day;

            // Only the latest callback is kept; calling InitData again replaces it.
            this.onSuccess = onSuccess;
        }

        private void ShowConfirmDialog()
        {
            // The confirm callback and the data go into the shared TempDataManager.DialogData.data
            // slot before Open is called.
            inputData.OnConfirmButtonClicked = Request;

            TempDataManager.DialogData.data = inputData;

            GUI.DialogBase<RegisterPlayerDataConfirmDialog>.Open();
        }

        /// <summary>
        /// ドラムロールの初期化用メソッド
        /// </summary>
        /// <param name="isInit"></param>
        private void SetComboBoxesIsInit(bool isInit)
        {
            schoolSuffixes.SetIsInit(isInit);
            locals.SetIsInit(isInit);
            monthComboBox.SetIsInit(isInit);
            dayComboBox.SetIsInit(isInit);
        }
        
        /// <summary>
        /// Runs when the confirm dialog's button is pressed. DateTime throws
        /// ArgumentOutOfRangeException if the stored month and day do not form a real date, so this
        /// depends on Validate having passed. For example, month 2 and day 29 give 29 February
        /// 2000.
        /// </summary>
        private void Request()
        {
            // 誕生日を記録
            var birthTime = new DateTime(
                birthdayYearDefault,
                inputData.monthValue,
                inputData.dayValue
            );
            // The birthday goes to BirthdayManager before the request is sent, so it is recorded
            // whether or not the request later succeeds.
            var ut = TimeUtil.ToUnixTime(birthTime);
            BirthdayManager.SetKantokuBirthday(ut);
            Debug.Log("[RegisterPlayerData] Register(Update data using UserUpdateTask)");
            // The names are read from the fields and the indices from the combo boxes, not from
            // inputData; the listeners keep the two in step.
            var arg = new UserUpdateTask.RequestParameter(userName.text, schoolName.text, schoolSuffixes.SelectedIndex,
                locals.SelectedIndex);
            var data = new NetworkManager.TaskListInfo(new UserUpdateTask(arg));
            data.OnSuccess += onSuccess;
            // On failure the server's error message is shown in an OK dialog; no retry is made,
            // and the form keeps its values.
            data.OnError += response =>
            {
                DialogUtil.showOkDialog(
                    NonMonoSingleton<Localize>.I.Get("Error"),
                    response.errorMessage,
                    null,
                    NonMonoSingleton<Localize>.I.Get("Confirm"));
            };
            PersistentSingleton<NetworkManager>.I.Connect(data);
        }

        /// <summary>
        /// The checks run in a fixed order and stop at the first failure, so at most one error
        /// dialog appears. A negative suffix or region index fails without any dialog.
        /// </summary>
        private bool Validate()
        {
            if (!ValidateText(inputData.schoolName, "SchoolName", SchoolNameLengthLimit))
                return false;

            // The user name is read from the field text, while the school name above comes from
            // inputData.
            if (!ValidateText(userName.text, "UserName", UserNameLengthLimit))
                return false;

            if (inputData.schoolSuffixIndex < 0)
                return false;

            if (inputData.localIndex < 0)
                return false;

            if (!CheckBirthday())
                return false;

            return true;
        }

        /// <summary>
        /// Returns false with a localized dialog for the first rule broken: null or empty text,
        /// more than limit characters, or a word found by NgWords. The length counts UTF-16
        /// characters, so a 9-character school name fails against the limit of 8. The field key is
        /// localized into the message, and the limit is passed as an extra format argument for the
        /// length error.
        /// </summary>
        private bool ValidateText(string str, string field, int limit)
        {
            if (string.IsNullOrEmpty(str))
            {
                DialogUtil.showOkDialog(
                    NonMonoSingleton<Localize>.I.Get("UserStatusChangeErrorTitle"),
                    string.Format(NonMonoSingleton<Localize>.I.Get("NoInputError"), NonMonoSingleton<Localize>.I.Get(field)));
                return false;
            }

            if (str.Length > limit)
            {
                DialogUtil.showOkDialog(
                    NonMonoSingleton<Localize>.I.Get("UserStatusChangeErrorTitle"),
                    string.Format(NonMonoSingleton<Localize>.I.Get("TextOverLimitError"), NonMonoSingleton<Localize>.I.Get(field), limit));
                return false;
            }

            if (NonMonoSingleton<NgWords>.I.ContainsNgWord(str))
            {
                DialogUtil.showOkDialog(
                    NonMonoSingleton<Localize>.I.Get("UserStatusChangeErrorTitle"),
                    string.Format(NonMonoSingleton<Localize>.I.Get("ContainsNgWordError"), NonMonoSingleton<Localize>.I.Get(field)));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Rejects only day 30 or 31 in February and day 31 in April, June, September or November.
        /// 29 February passes because the year used is 2000. Month 4 with day 31 fails; month 4
        /// with day 30 passes.
        /// </summary>
        private bool CheckBirthday()
        {
            if ((inputData.monthValue == 2 && inputData.dayValue > 29) ||
                ((inputData.monthValue == 4 || inputData.monthValue == 6 || inputData.monthValue == 9 ||
                  inputData.monthValue == 11) && inputData.dayValue == 31))
            {
                DialogUtil.showOkDialog(
                    NonMonoSingleton<Localize>.I.Get("UserStatusChangeErrorTitle"),
                    NonMonoSingleton<Localize>.I.Get("BirthdayError"));
                return false;
            }
            return true;
        }
    }
}
