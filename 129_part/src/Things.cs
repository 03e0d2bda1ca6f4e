/// <summary>
/// Holds the fixed strings a Telegram bot sends and matches on, followed by a poll question record
/// with its database helpers. The keyboard constants are reply_markup JSON objects. Inline
/// keyboards answer with callback_data values, while reply keyboards send their button label back
/// as an ordinary text message, so the Menu_ texts have to equal those labels character for
/// character. Message texts mix Persian wording with HTML numeric character references and tags, so
/// they render as intended only when sent with the HTML parse mode. Each static method of
/// Por_Question builds its own connection from the configured connection string, calls one stored
/// procedure and closes the connection, so the methods share no state and can be called in any
/// order. InsertPor_Question writes the new key back into the object it is given.
/// </summary>
public class TelegramConst
{
    /// <summary>
    /// Telegram Bot API requests are addressed as this prefix, then the bot token, a slash and the
    /// method name, e.g. BaseUrl + token + "/sendMessage"; the token itself is not part of this
    /// constant.
    /// </summary>
    public const string BaseUrl = "https://api.telegram.org/bot";

    //Format Message
    public const string HTML = "HTML";
    /// <summary>
    /// Values for the parse_mode parameter of a Telegram send call. The numeric references and tags
    /// defined further down are interpreted only under HTML; under Markdown or with no parse mode
    /// they appear as literal text.
    /// </summary>
    public const string Markdown = "Markdown";

    //Reply Keyboard Remove
    public const string HideMenu = "{\"hide_keyboard\": true}";

    /// <summary>
    /// Inline keyboard with three rows of one button each. Pressing a button posts no chat message;
    /// it produces a callback query whose data is Student, Parents or Guest, so whatever dispatches
    /// on it must compare against exactly these values.
    /// </summary>
    public const string StartMenu =
          "{\"inline_keyboard\": [[{ \"text\": \"هنرآموز هستم\", \"callback_data\": \"Student\" }]," +
                                "[{ \"text\": \"از والدین هستم\", \"callback_data\": \"Parents\" }]," +
                                "[{ \"text\": \"میهمان هستم\",\"callback_data\": \"Guest\" }]]}";

    /// <summary>
    /// Reply keyboard with four one-button rows. A tap sends the label as a normal text message, so
    /// the label itself is the command; the last label is the same text as Menu_MainMenu. No
    /// resize_keyboard flag is set, so Telegram shows this keyboard at its default height.
    /// </summary>
    public const string GuestMenu = "{\"keyboard\": [[\"دوره های آموزشی\"],[\"درباره آموزشگاه\"],[\"اطلاعات تماس\"],[\"منوي اصلي\"]]}";

    /// <summary>
    /// Seven reply buttons: three rows of two and a final row of one. Each label is exactly the
    /// value of one Menu_ constant below; for example, the first button equals Menu_SalaryInfo. A
    /// label and its constant must therefore change together wherever incoming text is matched
    /// against the constants. resize_keyboard true asks the client to shrink the keyboard to fit
    /// its buttons.
    /// </summary>
    public const string MainMenu =
          "{\"keyboard\": [[\"وضعيت مالي\",\"اطلاعات ثبت نام\"]," +
                        "[\"دريافت نمرات\", \"پيش ثبت نام ها\"]," +
                        "[\"حضور و غياب\" ,\"ساعات برگزاري کلاس ها\"]," +
                        "[\"ارتباط با ما\"]], \"resize_keyboard\": true }";

    /// <summary>
    /// One row of three labels. The same three choices exist as inline buttons in FamilyMenuInline,
    /// where they arrive as callback data instead of text and are listed in the reverse order.
    /// </summary>
    public const string FamilyMenu = "{\"keyboard\": [[\"پدر\",\"مادر\",\"خودم هستم\"]], \"resize_keyboard\": true  }";

    /// <summary>
    /// Two-label reply keyboard whose tap returns the label text, whereas ConfirmMenuInLine offers
    /// the same pair as inline buttons returning no and yes.
    /// </summary>
    public const string ConfirmMenu = "{\"keyboard\": [[\"خير\",\"بله\"]], \"resize_keyboard\": true }";

    /// <summary>
    /// Both buttons sit in one row with the no button first; the callback data is the lowercase
    /// word no or yes, not the Persian label.
    /// </summary>
    public const string ConfirmMenuInLine = "{\"inline_keyboard\": [[{ \"text\": \"خير\", \"callback_data\": \"no\" }, { \"text\": \"بله\", \"callback_data\": \"yes\" }]]}";

    /// <summary>
    /// One row holding two inline buttons with callback data Registration and Waitlist. The JSON is
    /// split over two literals that the compiler joins, so the leading comma of the second literal
    /// is what separates the two button objects.
    /// </summary>
    public const string WaitAndRegMenu = "{\"inline_keyboard\": [[{ \"text\": \"ثبت نام\", \"callback_data\": \"Registration\" }" +
                                                               ", { \"text\": \"پیش ثبت نام\", \"callback_data\": \"Waitlist\" }]]}";

    /// <summary>
    /// Inline variant of FamilyMenu with one button per row; presses arrive as the callbacks
    /// itself, mother or father.
    /// </summary>
    public const string FamilyMenuInline =
          "{\"inline_keyboard\": [[{ \"text\": \"خودم هستم\", \"callback_data\": \"itself\" }]," +
                                "[{ \"text\": \"مادر\", \"callback_data\": \"mother\" }]," +
                                "[{ \"text\": \"پدر\",\"callback_data\": \"father\" }]]}";

    /// <summary>
    /// force_reply makes the Telegram client open a reply box to the bot's message as if the user
    /// had chosen Reply, so the user's next answer is attached to the question just asked.
    /// </summary>
    public const string Force_Replay = "{\"force_reply\" : true}";

    /// <summary>
    /// Reply-keyboard labels as they arrive in message text. Several of them use the Arabic yeh
    /// letter, so retyping one with the visually identical Persian yeh gives a different string
    /// that no longer equals its label in MainMenu or GuestMenu.
    /// </summary>
    public const string Menu_MainMenu = "منوي اصلي";
    public const string Menu_RegInfo = "اطلاعات ثبت نام";
    public const string Menu_SalaryInfo = "وضعيت مالي";
    public const string Menu_WaitList = "پيش ثبت نام ها";
    public const string Menu_Scores = "دريافت نمرات";
    public const string Menu_ClassTimes = "ساعات برگزاري کلاس ها";
    public const string Menu_Attendance = "حضور و غياب";
    public const string Menu_ContactUs = "ارتباط با ما";
    public const string Menu_Cancel = "لغو عمليات درخواستي";

    /// <summary>
    /// Reply keyboard template. The {0} token marks where extra rows are spliced in ahead of the
    /// fixed last row. Each inserted row must end with a comma for the result to stay valid JSON,
    /// and inserting nothing leaves a keyboard with only that last row.
    /// </summary>
    public const string StudentMenu = "{\"keyboard\": [{0}" +
                                                      "[\"من در شعبه دیگر هم هستم\"]], \"resize_keyboard\": true }";

    //Message Content
    public const string PleaseChooseItem = "لطفا گزينه مورد نظر خود را انتخاب نماييد &#128071;";
    /// <summary>
    /// These prompts end with an HTML numeric reference rather than a literal emoji character, so
    /// they depend on the HTML parse mode. Each asks the user to pick a course, for registration,
    /// finances, pre-registration, scores or class times respectively.
    /// </summary>
    public const string RegPleaseChooseItem = "جهت دريافت اطلاعات ثبت نام لطفا دوره مورد نظر خود را انتخاب نماييد &#128071;";
    public const string SalaryPleaseChooseItem = "جهت دريافت اطلاعات مالي و شهريه لطفا دوره مورد نظر خود را انتخاب نماييد &#128071;";
    public const string WaitPleaseChooseItem = "جهت دريافت اطلاعات هر يک از پيش ثبت نام ها لطفا دوره مورد نظر خود را انتخاب نماييد &#128071;";
    public const string ScorePleaseChooseItem = "جهت دريافت نمرات، لطفا دوره مورد نظر خود را انتخاب نماييد &#128071;";
    public const string ClassTimePleaseChooseItem = "جهت دريافت روز و ساعت برگزاري کلاس، لطفا دوره مورد نظر خود را انتخاب نماييد &#128071;";

    public const string EnterPassword = "لطفا رمز خود را جهت تاييد و فعالسازي نهايي وارد نماييد";

    public const string IncorrectChoose = "درخواست مورد نظر شما صحيح نمي باشد";
    public const string IncorrectNCode = "کد ملي وارد شده صحيح نمي باشد";
    public const string IncorrectPassword = "رمز وارد شده صحيح نمي باشد لطفا مجدد سعي نماييد";

    public const string PollAnswered = "شما قبلا در اين نظرسنجي شرکت نموده ايد";
    public const string PollThanks = "با سپاس، نظر شما با موفقيت ثبت شد";

    /// <summary>
    /// The two lines are meant to be shown together: the first asks for the code with no extra
    /// characters, and the next gives a ten-digit sample of the expected shape.
    /// </summary>
    public const string NCodeSampleMessage1 = "لطفا کد ملي را بدون کاراکتر اضافه وارد نماييد";
    public const string NCodeSampleMessage2 = "مثال: 0123456789";

    public const string RelativeAlertMessage = "ثبت کد ملي انجام شد جهت تاييد نهايي لطفا نسبت خود با هنرآموز را انتخاب نماييد";
    public const string StudentNotFound = "هنرآموز با اين کد ملي يافت نشد";

    public const string ChatIDIsExists = "شناسه شما قبلا ثبت شده است";
    /// <summary>
    /// %S marks where a value is substituted. It is not a .NET composite-format item, so
    /// string.Format leaves it untouched; it has to be swapped by text substitution such as
    /// string.Replace, which matches %S case-sensitively.
    /// </summary>
    public const string ForStudent = "شما درخواست فعالسازي و اطلاع رساني براي هنرآموز %S را داريد آيا تاييد مي نماييد؟";
    public const string congratulation = "تبريک! شناسه شما بهمراه کد ملي با موفقيت ثبت شد حال مي توانيد از امکانات ربات استفاده نماييد";
    public const string NCodeRegByOtherPeople = "اين کد ملي قبلا توسط شخص ديگري ثبت شده است";

    public const string EnterNCodeAgain = "لطفا کد ملي را مجدد وارد نماييد";
    public const string AllChatIDExists = "کد ملي هنرآموز قبلا توسط خودش و والدينش ثبت شده است";
    public const string Error = "متاسفانه خطايي رخ داده است و درخواست شما ثبت نشد";
    public const string ErrorLock = "متاسفانه امکان ثبت کد ملي وجود ندارد. لطفا با آموزشگاه تماس حاصل نماييد";

    public const string SalaryInfo = "اطلاعات مالي و پرداختي هاي دوره";

    public const string NotFoundPayment = "پرداختي جهت نمايش وجود ندارد";

    public const string RegisterInfo = "اطلاعات ثبت نام دوره";

    public const string notFount = "متاسفانه اطلاعاتي يافت نشد";
    public const string ScoreNotFound = "نمره ای یافت نشد";

    public const string ScoreInfo = "دريافت نمرات دوره";

    public const string WaitListInfo = "اطلاعات پيش ثبت نام";

    public const string AttenInfo = "وضعيت حضور و غياب";

    public const string SessionDetails = "جلسات کلاس";


    /// <summary>
    /// Pieces for assembling a message body line by line; for example, LevelName + DoublePoint + a
    /// course name + LineBreak yields one labelled line ending in carriage return and line feed.
    /// </summary>
    public const string DoublePoint = ": ";
    public const string LineBreak = "\r\n";
    public const string SeparateLine = "---------------------------------";
    public const string SeparateLineSmall = "--------";
    /// <summary>
    /// rial starts with a space so it can follow a number directly; toman has no leading space, so
    /// the caller must supply one.
    /// </summary>
    public const string rial = " ريال";
    public const string toman = "تومان";

    public const string ClassTimes = "روز و ساعت برگزاري";

    /// <summary>
    /// Plain Persian captions with no formatting of their own; bold or monospace has to be added
    /// around them with the tag constants below.
    /// </summary>
    public const string LevelName = "دوره";
    public const string LevelDesc = "شرح دوره";
    public const string LevelGroup = "گروه درس";
    public const string HighGroup = "دپارتمان";
    public const string Group = "مقطع";

    public const string RegDate = "تاريخ ثبت نام";

    public const string Salary = "شهريه دوره";
    public const string SalaryPerSession = "شهريه جلسه ای";
    public const string FinalSalary = "شهريه کل";
    public const string Stuffs = "اقلام آموزشي";
    public const string Remain = "مانده";

    public const string BeginDate = "تاريخ شروع";
    public const string EndDate = "تاريخ پايان";
    public const string MidTermDate = "تاريخ ميان ترم";
    public const string ExamDate = "تاريخ آزمون";
    public const string TermName = "ترم";
    public const string TeacherName = "استاد";
    public const string TotalScore = "نمره نهايي";
    public const string Discount = "تخفيف";
    public const string PassStatus = "وضعيت قبولي";

    public const string Payment = "مبلغ پرداختي";
    public const string PaymentList = "ليست پرداخت ها";
    public const string Session = "جلسه";
    public const string SessionCount = "تعداد جلسات";
    public const string DateLable = "مورخ";
    public const string PayDate = "تاريخ پرداخت";
    public const string PaymentType = "نوع پرداخت";
    public const string DocNumber = "شماره سند";
    public const string Description = "توضيحات";

    public const string Property = "شناسه";
    public const string Capacity = "ظرفیت";
    public const string ClassTypeName = "نوع کلاس";
    public const string SexStatus = "جنسیت";
    public const string RegCount = "ثبت نام شده";
    public const string WaitRegDate = "تاريخ پيش ثبت نام";
    public const string Status = "وضعيت";
    public const string ScoresDetails = "ريز نمرات";

    /// <summary>
    /// Tags from the subset Telegram accepts in HTML parse mode. Each Begin tag needs its matching
    /// End tag in the same message, or Telegram rejects the text because it cannot parse the
    /// entities.
    /// </summary>
    public const string BoldTagBegin = "<strong>";
    public const string BoldTagEnd = "</strong>";

    /// <summary>
    /// code shows the enclosed title in a monospaced font; characters such as &lt; and &amp; inside
    /// it still have to be written as entities.
    /// </summary>
    public const string TitleTagBegin = "<code>";
    public const string TitleTagEnd = "</code>";

    public const string BeginTag = "";

    public const string ContactUs = "تماس با ما";
    public const string SchoolUnit = "شعبه";
    public const string Phone = "تلفن";
    public const string Fax = "فکس";
    public const string Address = "آدرس";
    public const string Email = "پست الکترونيک";
    public const string Manager = "مديريت";
    public const string WebSite = "وب سايت";

    public const string SolmedexApp = "نرم افزار مديريت آموزشگاه prilera";
    public const string SolmedexWebSite = "http://www.institute-software.example";
    public const string SolmedexInfo = "طراحي و پياده سازي ربات: ";
    public const string SolmedexContact = "تلفن هاي تماس prilera";
    public const string SolmedexPhones = "021 - 55501000 -55501001";

    public const string ServiceTitle = "Solmedex Telegram  Service";

    /// <summary>
    /// Holds U+00A0, the no-break space, which keeps the words on either side of it on one line.
    /// </summary>
    public const string HalfSpace = "\u00A0";

    /// <summary>
    /// Emoji are stored as HTML decimal references rather than as the characters themselves, so
    /// they display as pictures only in HTML parse mode. The name of each constant is only a label;
    /// the number in the reference decides what is shown.
    /// </summary>
    public const string GrinningFace_Emoji = "&#128512;";
    public const string GrinningFaceWithSmilingEyes_Emoji = "&#128513;";
    public const string FaceWithTearsofJoy_Emoji = "&#128514;";
    public const string SmilingFaceWithOpenMouth_Emoji = "&#128515;";
    public const string SmilingFaceWithOpenMouthandSmilingEyes_Emoji = "&#128516;";
    public const string SmilingFaceWithOpenMouthandColdSweat_Emoji = "&#128517;";
    public const string SmilingFaceWithOpenMouthandTightlyClosedEyes_Emoji = "&#128518;";
    public const string SmilingFaceWithHalo_Emoji = "&#128519;";
    public const string SmilingFaceWithHorns_Emoji = "&#128520;";
    public const string WinkingFace_Emoji = "&#128521;";
    public const string SmilingFaceWithSmilingEyes_Emoji = "&#128522;";
    public const string FaceSavouringDeliciousFood_Emoji = "&#128523;";
    public const string RelievedFace_Emoji = "&#128524;";
    public const string SmilingFaceWithHeartShapedEyes_Emoji = "&#128525;";
    public const string SmilingFaceWithSunglasses_Emoji = "&#128526;";
    public const string SmirkingFace_Emoji = "&#128527;";
    public const string NeutralFace_Emoji = "&#128528;";
    public const string ExpressionlessFace_Emoji = "&#128529;";
    public const string KissingFace_Emoji = "&#128535;";
    public const string FaceThrowingaKiss_Emoji = "&#128536;";
    public const string KissingFaceWithSmilingEyes_Emoji = "&#128537;";
    public const string KissingFaceWithClosedEyes_Emoji = "&#128538;";
    public const string WhiteSmilingFace_Emoji = "&#9786;";
    public const string SlightlySmilingFace_Emoji = "&#128578;";
    public const string FaceWithoutMouth_Emoji = "&#128566;";
    public const string FaceWithRollingEyes_Emoji = "";
    public const string PerseveringFace_Emoji = "&#128547;";
    public const string DisappointedbutRelievedFace_Emoji = "&#128549;";
    public const string FaceWithOpenMouth_Emoji = "&#128558;";
    public const string HushedFace_Emoji = "&#128559;";
    public const string SleepyFace_Emoji = "&#128554;";
    public const string TiredFace_Emoji = "&#128555;";
    public const string SleepingFace_Emoji = "&#128564;";
    public const string FaceWithStuckOutTongue_Emoji = "&#128539;";
    public const string FaceWithStuckOutTongueandWinkingEye_Emoji = "&#128540;";
    public const string FaceWithStuckOutTongueandTightlyClosedEyes_Emoji = "&#128541;";
    public const string UnamusedFace_Emoji = "&#128530;";
    public const string FaceWithColdSweat_Emoji = "&#128531;";
    public const string PensiveFace_Emoji = "&#128532;";
    public const string ConfusedFace_Emoji = "&#128533;";
    public const string AstonishedFace_Emoji = "&#128562;";
    public const string FaceWithMedicalMask_Emoji = "&#128567;";

    public const string WhiteFrowningFace_Emoji = "&#9785;";
    public const string SlightlyFrowningFace_Emoji = "&#128577;";
    public const string ConfoundedFace_Emoji = "&#128534;";
    public const string DisappointedFace_Emoji = "&#128542;";
    public const string WorriedFace_Emoji = "&#128543;";
    public const string FaceWithLookofTriumph_Emoji = "&#128548;";
    public const string CryingFace_Emoji = "&#128546;";
    public const string LoudlyCryingFace_Emoji = "&#128557;";
    public const string FrowningFaceWithOpenMouth_Emoji = "&#128550;";
    public const string AnguishedFace_Emoji = "&#128551;";
    public const string FearfulFace_Emoji = "&#128552;";
    public const string WearyFace_Emoji = "&#128553;";
    public const string GrimacingFace_Emoji = "&#128556;";
    public const string FaceWithOpenMouthandColdSweat_Emoji = "&#128517;";
    public const string FaceScreaminginFear_Emoji = "&#128561;";
    public const string FlushedFace_Emoji = "&#128563;";
    public const string DizzyFace_Emoji = "&#128565;";
    public const string PoutingFace_Emoji = "&#128574;";
    public const string AngryFace_Emoji = "&#128544;";

    public const string Imp_Emoji = "&#128127;";
    public const string JapaneseOgre_Emoji = "&#128121;";
    public const string JapaneseGoblin_Emoji = "&#128122;";
    public const string Skull_Emoji = "&#128128;";
    public const string Ghost_Emoji = "&#128123;";
    public const string ExtraterrestrialAlien_Emoji = "&#128125;";
    public const string PileofPoo_Emoji = "&#128169;";

    public const string SmilingCatFaceWithOpenMouth_Emoji = "&#128570;";
    public const string GrinningCatFaceWithSmilingEyes_Emoji = "&#128568;";
    public const string CatFaceWithTearsofJoy_Emoji = "&#128569;";
    public const string SmilingCatFaceWithHeartShapedEyes_Emoji = "&#128571;";
    public const string CatFaceWithWrySmile_Emoji = "&#128572;";
    public const string KissingCatFaceWithClosedEyes_Emoji = "&#128573;";
    public const string WearyCatFace_Emoji = "&#128576;";
    public const string CryingCatFace_Emoji = "&#128575;";
    public const string PoutingCatFace_Emoji = "&#128574;";

    public const string Boy_Emoji = "&#128102;";
    public const string Girl_Emoji = "&#128103;";
    public const string Man_Emoji = "&#128104;";
    public const string Woman_Emoji = "&#128105;";
    public const string OlderMan_Emoji = "&#128116;";
    public const string OlderWoman_Emoji = "&#128117;";
    public const string Baby_Emoji = "&#128118;";
    public const string PersonWithBlondHair_Emoji = "&#128113;";
    public const string PoliceOfficer_Emoji = "&#128110;";
    public const string ManWithGuaPiMao_Emoji = "&#128114;";
    public const string ManWithTurban_Emoji = "&#128115;";
    public const string ConstructionWorker_Emoji = "&#128119;";
    public const string HelmetWithWhiteCross_Emoji = "";
    public const string Princess_Emoji = "&#128120;";
    public const string Guardsman_Emoji = "&#128130;";
    public const string FatherChristmas_Emoji = "&#127877;";
    public const string BrideWithVeil_Emoji = "&#128112;";
    public const string BabyAngel_Emoji = "&#128124;";
    public const string FaceMassage_Emoji = "&#128134;";
    public const string Haircut_Emoji = "&#128135;";
    public const string PersonFrowning_Emoji = "&#128589;";
    public const string PersonWithPoutingFace_Emoji = "&#128590;";
    public const string FaceWithNoGoodGesture_Emoji = "&#128581;";
    public const string FaceWithOKGesture_Emoji = "&#128582;";
    public const string InformationDeskPerson_Emoji = "&#128129;";
    public const string HappyPersonRaisingOneHand_Emoji = "&#128587;";
    public const string PersonBowingDeeply_Emoji = "&#128583;";
    public const string PersonRaisingBothHandsinCelebration_Emoji = "&#128588;";
    public const string PersonWithFoldedHands_Emoji = "&#128591;";
    public const string SpeakingHeadinSilhouette_Emoji = "";
    public const string Pedestrian_Emoji = "&#128694;";
    public const string Runner_Emoji = "&#127939;";
    public const string WomanWithBunnyEars_Emoji = "&#128111;";
    public const string Dancer_Emoji = "&#128131;";
    public const string ManinBusinessSuitLevitating_Emoji = "";
    public const string ManandWomanHoldingHands_Emoji = "";
    public const string TwoMenHoldingHands_Emoji = "&#128108;";
    public const string TwoWomenHoldingHands_Emoji = "&#128109;";
    public const string Kiss_Emoji = "&#128143;";
    public const string KissMark_Emoji = "&#128139;";
    public const string Family_Emoji = "&#128106;";
    public const string FlexedBiceps_Emoji = "&#128170;";
    public const string WhiteLeftPointingBackhandIndex_Emoji = "&#128072;";
    public const string WhiteRightPointingBackhandIndex_Emoji = "&#128073;";
    public const string WhiteUpPointingIndex_Emoji = "&#9757;";
    public const string WhiteUpPointingBackhandIndex_Emoji = "&#128070;";
    public const string ReversedHandWithMiddleFingerExtended_Emoji = "";
    public const string WhiteDownPointingBackhandIndex_Emoji = "&#128071;";
    public const string VictoryHand_Emoji = "&#9996;";
    public const string RaisedHand_Emoji = "&#9995;";
    public const string OKHandSign_Emoji = "&#128076;";
    public const string ThumbsUpSign_Emoji = "&#128077;";
    public const string ThumbsDownSign_Emoji = "&#128078;";
    public const string RaisedFist_Emoji = "&#9994;";
    public const string FistedHandSign_Emoji = "&#128074;";
    public const string WavingHandSign_Emoji = "&#128075;";
    public const string ClappingHandsSign_Emoji = "&#128079;";
    public const string OpenHandsSign_Emoji = "&#128080;";

    public const string Ear_Emoji = "&#128066;";
    public const string Nose_Emoji = "&#128067;";
    public const string Footprints_Emoji = "&#128099;";
    public const string Eyes_Emoji = "&#128064;";
    public const string Tongue_Emoji = "&#128069;";
    public const string Mouth_Emoji = "&#128068;";
    public const string Eyeglasses_Emoji = "&#128083;";

    /// <summary>
    /// Symbol references used as markers inside the bot's text; like the references above, they
    /// need HTML parse mode.
    /// </summary>
    public const string Clock_Emoji = "&#9200;";
    public const string Key_Emoji = "&#128273;";
    public const string Lock_Emoji = "&#128274;";
    public const string Fax_Emoji = "&#128224;";
    public const string telePhone_Emoji = "&#9742;";
    public const string Earth_Emoji = "&#127757;";
    public const string ScoresPoint_Emoji = "&#128175;";
    public const string School_Emoji = "&#127979;";
    public const string Hourglass_Emoji = "&#9203;";
    public const string CheckMark_Emoji = "&#9989;";
    public const string UnCheckMark_Emoji = "&#10060;";
    public const string Star_Emoji = "&#11088;";
    public const string Flower_Emoji = "&#127802;";
    public const string IranFlag = "&#127470;&#127479;";
    public const string GreenBook_Emoji = "&#128215;";
    public const string User_Emoji = "&#128100;";
    public const string Envelope_Emoji = "&#9993;";
    public const string Email_Emoji = "&#128231;";
    public const string DoubleExclamationMark_Emoji = "&#8252;";
    public const string Salary_Emoji = "&#128176;";
    public const string QuestionMark_Emoji = "&#10067;";
    public const string Money_Emoji = "&#128181;";
    public const string Bell_Emoji = "&#128276;";
    public const string Chart_Emoji = "&#128202;";
    public const string Edit_Emoji = "&#128221;";
    public const string Books_Emoji = "&#128218;";
    public const string Gem_Emoji = "&#128142;";

    //AnswerChatID Properties
    public const string AnswerChatIDs_ChatID = "ChatID";
    /// <summary>
    /// Field names whose values repeat the text after the AnswerChatIDs_ prefix. Any lookup by
    /// these strings depends on their exact spelling and case, so renaming a field means changing
    /// the value, not just the name of the constant.
    /// </summary>
    public const string AnswerChatIDs_SchoolID = "SchoolID";
    public const string AnswerChatIDs_Relative = "Relative";
    public const string AnswerChatIDs_ReqStatus = "ReqStatus";
    public const string AnswerChatIDs_NCode = "NCode";
    public const string AnswerChatIDs_FName = "FName";
    public const string AnswerChatIDs_LName = "LName";
    public const string AnswerChatIDs_Phone = "Phone";
    public const string AnswerChatIDs_Mobile = "Mobile";
    public const string AnswerChatIDs_SexStatus = "SexStatus";

    /// <summary>
    /// A second group of field names, spelled the same way as the first: the value equals the
    /// suffix of the constant's name.
    /// </summary>
    public const string AnswerChatIDs_TermCode = "TermCode";
    public const string AnswerChatIDs_WaitLevelID = "WaitLevelID";
    public const string AnswerChatIDs_RegClassCode = "RegClassCode";
    public const string AnswerChatIDs_Amount = "Amount";
    public const string AnswerChatIDs_AnswerType = "AnswerType";

    public const string AnswerChatIDs_HighGroupID = "HighGroupID";
    public const string AnswerChatIDs_GroupID = "GroupID";
    public const string AnswerChatIDs_LevelGrpID = "LevelGrpID";
    public const string AnswerChatIDs_RegLevelID = "RegLevelID";


    /// <summary>
    /// Upper-case role codes. They differ from the mixed-case callback data Student, Parents and
    /// Guest used by StartMenu, so the two sets cannot be compared directly.
    /// </summary>
    public const string AnswerType_Guest = "GUEST";
    public const string AnswerType_Student = "STUDENT";
    public const string AnswerType_Parent = "PARENT";
    public const string AnswerType_Admin = "ADMIN";


}

/// <summary>
/// Poll question record, plus static helpers that call the Por_Question stored procedures through
/// the SolmedexConnection connection string.
/// </summary>
public class Por_Question
{

    #region Properties

    /// <summary>
    /// Zero until InsertPor_Question stores the procedure's return value, and also zero when
    /// SelectPor_Question finds no row.
    /// </summary>
    public long Question_ID { get; set; }

    /// <summary>
    /// InsertPor_Question sends this value but UpdatePor_Question does not, so a question's group
    /// cannot be changed through this class.
    /// </summary>
    public long Question_QuestionGroup_Ref { get; set; }

    /// <summary>
    /// Passed through unchanged; no set of allowed values is defined or checked in this class.
    /// </summary>
    public int Question_QuestionType { get; set; }

    /// <summary>
    /// Null for a new object and whenever the column read back from the database is NULL.
    /// </summary>
    public string Question_Text { get; set; }

    #endregion

    #region Static Functions

    //================================================================================================================
    // Function   :   DeletePor_Question
    //================================================================================================================
    public static int DeletePor_Question(long Question_ID)
    {
        // Returns the affected-row count from ExecuteNonQuery, e.g. 1 when the question was
        // removed and 0 when no row matched; if the procedure turns row counting off, ADO.NET
        // reports -1 instead.
        int result = 0;
        // The connection string entry must exist in configuration; otherwise the indexer yields
        // null and reading ConnectionString throws before any database work. Every method below
        // builds its connection the same way.
        System.Data.SqlClient.SqlConnection sqlConnection = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
        System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand("DeletePor_Question", sqlConnection);
        sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
        sqlCommand.Parameters.AddWithValue("@Question_ID", Question_ID);

        sqlConnection.Open();
        result = sqlCommand.ExecuteNonQuery();
        sqlConnection.Close();
        return result;
    }
    //================================================================================================================
    // Function   :   CanDeletePor_Question
    //================================================================================================================
    public static bool CanDeletePor_Question(long Question_ID)
    {
        // Starts at true, so a procedure that returns no row reports the question as deletable.
        // Only the first column of the first row counts.
        bool result = true;
        System.Data.SqlClient.SqlConnection sqlConnection = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
        System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand("CanDeletePor_Question", sqlConnection);
        sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
        sqlCommand.Parameters.AddWithValue("@Question_ID", Question_ID);

        sqlConnection.Open();
        System.Data.SqlClient.SqlDataReader dataReader = sqlCommand.ExecuteReader();
        if (dataReader.Read())
        {
            // Convert.ToBoolean maps a numeric 0 to false and any other number to true, parses the
            // strings True and False, and throws if the column is NULL.
            result = System.Convert.ToBoolean(dataReader[0]);
        }
        dataReader.Close();
        sqlConnection.Close();
        return result;
    }
    //================================================================================================================
    // Function   :   InsertPor_Question
    //================================================================================================================
    public static void InsertPor_Question(ref Por_Question question)
    {
        // Question_ID is not sent. The procedure supplies the new key as its RETURN value, which
        // the ReturnValue parameter added below captures.
        System.Data.SqlClient.SqlConnection sqlConnection = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
        System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand("InsertPor_Question", sqlConnection);
        sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;

        sqlCommand.Parameters.AddWithValue("@Question_QuestionGroup_Ref", question.Question_QuestionGroup_Ref);
        sqlCommand.Parameters.AddWithValue("@Question_QuestionType", question.Question_QuestionType);
        sqlCommand.Parameters.AddWithValue("@Question_Text", question.Question_Text);
        // A SQL Server RETURN value is an int, so declaring the parameter as BigInt lets
        // Convert.ToInt64 read it but does not make keys beyond the int range come back this way.
        System.Data.SqlClient.SqlParameter outputIdParam = new System.Data.SqlClient.SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.BigInt);
        outputIdParam.Direction = System.Data.ParameterDirection.ReturnValue;
        sqlCommand.Parameters.Add(outputIdParam);
        sqlConnection.Open();
        sqlCommand.ExecuteNonQuery();
        // Read only after ExecuteNonQuery returns, because return and output parameters are filled
        // once the command finishes; e.g. RETURN 57 sets the caller's question.Question_ID to 57.
        // The object is changed in place and the variable itself is never reassigned.
        question.Question_ID = System.Convert.ToInt64(outputIdParam.Value);
        sqlConnection.Close();
    }
    //================================================================================================================
    // Function   :   UpdatePor_Question
    //================================================================================================================
    public static bool UpdatePor_Question(Por_Question question)
    {
        // Sends only the key, type and text. Returns true when at least one row changed. Both 0
        // rows and -1 (row counts suppressed) give false, so false does not necessarily mean the
        // question is missing.
        bool result = false;
        System.Data.SqlClient.SqlConnection sqlConnection = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
        System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand("UpdatePor_Question", sqlConnection);
        sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
        sqlCommand.Parameters.AddWithValue("@Question_ID", question.Question_ID);
        sqlCommand.Parameters.AddWithValue("@Question_QuestionType", question.Question_QuestionType);
        sqlCommand.Parameters.AddWithValue("@Question_Text", question.Question_Text);

        sqlConnection.Open();
        result = (sqlCommand.ExecuteNonQuery() > 0);
        sqlConnection.Close();
        return result;
    }
    //================================================================================================================
    // Function   :   SelectPor_Question
    //================================================================================================================
    public static Por_Question SelectPor_Question(long Question_ID)
    {
        // Created before the query and returned even when no row comes back, so a missing question
        // arrives as an instance with Question_ID 0 and Question_Text null rather than as null;
        // callers must test the key.
        Por_Question objResult = new Por_Question();
        System.Data.SqlClient.SqlConnection sqlConnection = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
        System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand("SelectPor_Question", sqlConnection);
        sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
        sqlCommand.Parameters.AddWithValue("@Question_ID", Question_ID);


        sqlConnection.Open();
        System.Data.SqlClient.SqlDataReader dataReader = sqlCommand.ExecuteReader();
        // Only the first row is read. Columns are looked up by name, so a result set lacking any
        // of the four columns throws IndexOutOfRangeException, while a NULL value leaves the
        // property at its default.
        if (dataReader.Read())
        {
            if (dataReader["Question_QuestionType"] != System.DBNull.Value)
            {
                objResult.Question_QuestionType = System.Convert.ToInt32(dataReader["Question_QuestionType"]);
            }
            if (dataReader["Question_ID"] != System.DBNull.Value)
            {
                objResult.Question_ID = System.Convert.ToInt64(dataReader["Question_ID"]);
            }
            if (dataReader["Question_QuestionGroup_Ref"] != System.DBNull.Value)
            {
                objResult.Question_QuestionGroup_Ref = System.Convert.ToInt64(dataReader["Question_QuestionGroup_Ref"]);
            }
            if (dataReader["Question_Text"] != System.DBNull.Value)
            {
                objResult.Question_Text = System.Convert.ToString(dataReader["Question_Text"]);
            }
        }
        dataReader.Close();
        sqlConnection.Close();
        return objResult;
    }
    //================================================================================================================
    // Function   :   SelectAllPor_Question
    //================================================================================================================
    public static System.Collections.Generic.List<Por_Question> SelectAllPor_Question(long Question_QuestionGroup_Ref)
    {
        // Returns an empty list, never null, when the group has no questions. Each row is mapped
        // with the same per-column NULL checks as SelectPor_Question, so a column change has to be
        // made in both methods.
        System.Collections.Generic.List<Por_Question> objResults = new System.Collections.Generic.List<Por_Question>();
        System.Data.SqlClient.SqlConnection sqlConnection = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
        System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand("SelectAllPor_Question", sqlConnection);
        sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
        sqlCommand.Parameters.AddWithValue("@Question_QuestionGroup_Ref", Question_QuestionGroup_Ref);


        sqlConnection.Open();
        System.Data.SqlClient.SqlDataReader dataReader = sqlCommand.ExecuteReader();
        // Questions are added in the order the procedure returns them; no sorting or
        // de-duplication happens here.
        while (dataReader.Read())
        {
            Por_Question objPor_Question = new Por_Question();
            if (dataReader["Question_QuestionType"] != System.DBNull.Value)
            {
                objPor_Question.Question_QuestionType = System.Convert.ToInt32(dataReader["Question_QuestionType"]);
            }
            if (dataReader["Question_ID"] != System.DBNull.Value)
            {
                objPor_Question.Question_ID = System.Convert.ToInt64(dataReader["Question_ID"]);
            }
            if (dataReader["Question_QuestionGroup_Ref"] != System.DBNull.Value)
            {
                objPor_Question.Question_QuestionGroup_Ref = System.Convert.ToInt64(dataReader["Question_QuestionGroup_Ref"]);
            }
            if (dataReader["Question_Text"] != System.DBNull.Value)
            {
                objPor_Question.Question_Text = System.Convert.ToString(dataReader["Question_Text"]);
            }
            objResults.Add(objPor_Question);
        }
        dataReader.Close();
        sqlConnection.Close();
        return objResults;
    }
    #endregion



}
