/*
 * Maps URL paths for the online-exam pages onto MVC controller actions, with one set under the
 * Company prefix and a mirror set under the Branch prefix. Each static method adds its routes to
 * the collection it is given, one MapRoute call per path, and every path ends in a single optional
 * id segment. The routing table tries routes in the order they were added and uses the first
 * match, so inside each group the longer literal paths are added before the short catch-all that
 * sends a bare path to Index. Route names must be unique within one collection, so each method can
 * be called only once per collection.
 */
using System;
using System.Web;
using System.Web.ApplicationServices;
using System.Web.Routing;
using System.Web.Mvc;

namespace Solmedex
{
    public partial class RouteConfig
    {
        #region CompanyOnlineExam
        /// <summary>
        /// Adds the Company-prefixed routes, served by the CompanyQuestion, CompanyOnlineExamAnswer
        /// and CompanyOnlineExam controllers. Registration order matters: "Company/Question/{id}"
        /// would read "Company/Question/Data" as id "Data", so the Data, Delete and similar routes
        /// must be added before it. If more general patterns are registered elsewhere that could
        /// also match these URLs, this method has to run before them.
        /// </summary>
        public static void RegisterCompanyOnlineExamRoutes(RouteCollection routes)
        {
            // The controller and action are defaults only, because neither appears as a URL
            // parameter. For example, "Company/Question/Data/12" gives controller CompanyQuestion,
            // action Data and id "12". "Company/Question/Data" with no id also matches, and then
            // no id value is added to the route data. Literal segments are compared without regard
            // to case.
            routes.MapRoute("CompanyQuestionData", "Company/Question/Data/{id}", new
            {
                controller = "CompanyQuestion",
                action = "Data",
                id = UrlParameter.Optional
            });
            // The single {id} segment takes exactly one path segment.
            // "Company/Question/Delete/3/4" does not match this route and falls through to later
            // routes.
            routes.MapRoute("CompanyQuestionDelete", "Company/Question/Delete/{id}", new
            {
                controller = "CompanyQuestion",
                action = "Delete",
                id = UrlParameter.Optional
            });
            // Register is reached with or without an id. The id is optional in the route itself,
            // so the URL alone cannot distinguish a new record from an existing one.
            routes.MapRoute("CompanyQuestionRegister", "Company/Question/Register/{id}", new
            {
                controller = "CompanyQuestion",
                action = "Register",
                id = UrlParameter.Optional
            });
            // The Select action has its own literal segment. Without this route,
            // "Company/Question/Select" would reach the Index catch-all below with id "Select".
            routes.MapRoute("CompanyQuestionSelect", "Company/Question/Select/{id}", new
            {
                controller = "CompanyQuestion",
                action = "Select",
                id = UrlParameter.Optional
            });
            // Category routes have four fixed segments, so they cannot clash with the
            // three-segment routes above. "Company/Question/Category/Data/5" fails at "Category"
            // against each earlier literal and matches here, giving action CategoryData.
            routes.MapRoute("CompanyQuestionCategoryData", "Company/Question/Category/Data/{id}", new
            {
                controller = "CompanyQuestion",
                action = "CategoryData",
                id = UrlParameter.Optional
            });
            routes.MapRoute("CompanyQuestionCategoryDelete", "Company/Question/Category/Delete/{id}", new
            {
                controller = "CompanyQuestion",
                action = "CategoryDelete",
                id = UrlParameter.Optional
            });
            routes.MapRoute("CompanyQuestionCategoryRegister", "Company/Question/Category/Register/{id}", new
            {
                controller = "CompanyQuestion",
                action = "CategoryRegister",
                id = UrlParameter.Optional
            });
            // The ComboBox path maps to the CategoryComboBox action on the same CompanyQuestion
            // controller as the other category routes.
            routes.MapRoute("CompanyQuestionCategoryComboBox", "Company/Question/Category/ComboBox/{id}", new
            {
                controller = "CompanyQuestion",
                action = "CategoryComboBox",
                id = UrlParameter.Optional
            });
            // Option actions are also served by CompanyQuestion and use an "Option" prefix on the
            // action name. The OnlineExam option routes further down use the same action names on
            // a different controller.
            routes.MapRoute("CompanyQuestionOptionData", "Company/Question/Option/Data/{id}", new
            {
                controller = "CompanyQuestion",
                action = "OptionData",
                id = UrlParameter.Optional
            });
            routes.MapRoute("CompanyQuestionOptionDelete", "Company/Question/Option/Delete/{id}", new
            {
                controller = "CompanyQuestion",
                action = "OptionDelete",
                id = UrlParameter.Optional
            });
            routes.MapRoute("CompanyQuestionOptionRegister", "Company/Question/Option/Register/{id}", new
            {
                controller = "CompanyQuestion",
                action = "OptionRegister",
                id = UrlParameter.Optional
            });
            // This is the group's catch-all and must stay last among the Question routes.
            // "Company/Question" and "Company/Question/9" both reach Index, the latter with id
            // "9".
            routes.MapRoute("CompanyQuestion", "Company/Question/{id}", new
            {
                controller = "CompanyQuestion",
                action = "Index",
                id = UrlParameter.Optional
            });

            // These routes go to a separate CompanyOnlineExamAnswer controller. They sit before
            // the "Company/OnlineExam/{id}" catch-all at the end of the method, which would
            // otherwise take "Company/OnlineExam/Answer" as id "Answer".
            routes.MapRoute("CompanyOnlineExamAnswerExams", "Company/OnlineExam/Answer/Exams/{id}", new
            {
                controller = "CompanyOnlineExamAnswer",
                action = "Exams",
                id = UrlParameter.Optional
            });
            routes.MapRoute("CompanyOnlineExamAnswerHolding", "Company/OnlineExam/Answer/Holding/{id}", new
            {
                controller = "CompanyOnlineExamAnswer",
                action = "Holding",
                id = UrlParameter.Optional
            });
            // The path segment and the action name are both spelled Participient, so a change to
            // either one must be mirrored in the other and in any hard-coded links.
            routes.MapRoute("CompanyOnlineExamAnswerParticipient", "Company/OnlineExam/Answer/Participient/{id}", new
            {
                controller = "CompanyOnlineExamAnswer",
                action = "Participient",
                id = UrlParameter.Optional
            });
            // The path "Company/OnlineExam/Answer/Data/4" reaches action Data on
            // CompanyOnlineExamAnswer. The shorter path "Company/OnlineExam/Data/4", mapped later,
            // reaches action Data on CompanyOnlineExam.
            routes.MapRoute("CompanyOnlineExamAnswerData", "Company/OnlineExam/Answer/Data/{id}", new
            {
                controller = "CompanyOnlineExamAnswer",
                action = "Data",
                id = UrlParameter.Optional
            });            
            // This is the Answer group's own catch-all for Index. It is placed after the Answer
            // subpaths so that "Company/OnlineExam/Answer/Exams" is not read as id "Exams".
            routes.MapRoute("CompanyOnlineExamAnswer", "Company/OnlineExam/Answer/{id}", new
            {
                controller = "CompanyOnlineExamAnswer",
                action = "Index",
                id = UrlParameter.Optional
            });

            // Holding actions live on CompanyOnlineExam, not on the Answer controller, and carry a
            // "Holding" prefix in the action name to share that controller with the exam, question
            // and class actions.
            routes.MapRoute("CompanyOnlineExamHoldingRegister", "Company/OnlineExam/Holding/Register/{id}", new
            {
                controller = "CompanyOnlineExam",
                action = "HoldingRegister",
                id = UrlParameter.Optional
            });
            routes.MapRoute("CompanyOnlineExamHoldingData", "Company/OnlineExam/Holding/Data/{id}", new
            {
                controller = "CompanyOnlineExam",
                action = "HoldingData",
                id = UrlParameter.Optional
            });
            routes.MapRoute("CompanyOnlineExamHoldingDelete", "Company/OnlineExam/Holding/Delete/{id}", new
            {
                controller = "CompanyOnlineExam",
                action = "HoldingDelete",
                id = UrlParameter.Optional
            });

            // These five-segment option paths sit under "Question". Only the literal "Option"
            // segment keeps "Company/OnlineExam/Question/Option/Data" apart from the four-segment
            // question routes that follow.
            routes.MapRoute("CompanyOnlineExamQuestionOptionData", "Company/OnlineExam/Question/Option/Data/{id}", new
            {
                controller = "CompanyOnlineExam",
                action = "OptionData",
                id = UrlParameter.Optional
            });
            routes.MapRoute("CompanyOnlineExamQuestionOptionDelete", "Company/OnlineExam/Question/Option/Delete/{id}", new
            {
                controller = "CompanyOnlineExam",
                action = "OptionDelete",
                id = UrlParameter.Optional
            });
            routes.MapRoute("CompanyOnlineExamQuestionOptionRegister", "Company/OnlineExam/Question/Option/Register/{id}", new
            {
                controller = "CompanyOnlineExam",
                action = "OptionRegister",
                id = UrlParameter.Optional
            });
            // With id omitted, the literal "Data" is what separates this four-segment path from
            // the Option routes above. The action is named QuestionData so that it does not
            // collide with the exam-level Data action on the same controller.
            routes.MapRoute("CompanyOnlineExamQuestionData", "Company/OnlineExam/Question/Data/{id}", new
            {
                controller = "CompanyOnlineExam",
                action = "QuestionData",
                id = UrlParameter.Optional
            });
            routes.MapRoute("CompanyOnlineExamQuestionDelete", "Company/OnlineExam/Question/Delete/{id}", new
            {
                controller = "CompanyOnlineExam",
                action = "QuestionDelete",
                id = UrlParameter.Optional
            });
            routes.MapRoute("CompanyOnlineExamQuestionRegister", "Company/OnlineExam/Question/Register/{id}", new
            {
                controller = "CompanyOnlineExam",
                action = "QuestionRegister",
                id = UrlParameter.Optional
            });

            // The class routes follow the same Data/Delete/Register pattern, each with its own
            // action name on CompanyOnlineExam.
            routes.MapRoute("CompanyOnlineExamClassData", "Company/OnlineExam/Class/Data/{id}", new
            {
                controller = "CompanyOnlineExam",
                action = "ClassData",
                id = UrlParameter.Optional
            });
            routes.MapRoute("CompanyOnlineExamClassDelete", "Company/OnlineExam/Class/Delete/{id}", new
            {
                controller = "CompanyOnlineExam",
                action = "ClassDelete",
                id = UrlParameter.Optional
            });
            routes.MapRoute("CompanyOnlineExamClassRegister", "Company/OnlineExam/Class/Register/{id}", new
            {
                controller = "CompanyOnlineExam",
                action = "ClassRegister",
                id = UrlParameter.Optional
            });

            // The exam-level Register, Data and Delete routes take only four segments. They come
            // after the longer subpaths and before the catch-all that ends the method.
            routes.MapRoute("CompanyOnlineExamRegister", "Company/OnlineExam/Register/{id}", new
            {
                controller = "CompanyOnlineExam",
                action = "Register",
                id = UrlParameter.Optional
            });
            routes.MapRoute("CompanyOnlineExamData", "Company/OnlineExam/Data/{id}", new
            {
                controller = "CompanyOnlineExam",
                action = "Data",
                id = UrlParameter.Optional
            });
            routes.MapRoute("CompanyOnlineExamDelete", "Company/OnlineExam/Delete/{id}", new
            {
                controller = "CompanyOnlineExam",
                action = "Delete",
                id = UrlParameter.Optional
            });
            // This is the last Company route and the most general one. "Company/OnlineExam/8"
            // reaches Index with id "8", and any single unknown segment after
            // "Company/OnlineExam/" ends up here as the id.
            routes.MapRoute("CompanyOnlineExam", "Company/OnlineExam/{id}", new
            {
                controller = "CompanyOnlineExam",
                action = "Index",
                id = UrlParameter.Optional
            });
        }
        #endregion

        #region BranchOnlineExam
        /// <summary>
        /// Adds the Branch-prefixed copy of the Company routes. It has the same paths, actions and
        /// order, served by the BranchQuestion, BranchOnlineExamAnswer and BranchOnlineExam
        /// controllers. Each route name starts with "Branch", so calling both methods on one
        /// collection does not trip the unique-name rule. Any route added to or reordered in one
        /// group needs the same change here to keep the two groups in step.
        /// </summary>
        public static void RegisterBranchOnlineExamRoutes(RouteCollection routes)
        {
            // As in the Company group, "Branch/Question/Data/12" resolves to BranchQuestion.Data
            // with id "12". This route and its siblings must come before the
            // "Branch/Question/{id}" catch-all.
            routes.MapRoute("BranchQuestionData", "Branch/Question/Data/{id}", new
            {
                controller = "BranchQuestion",
                action = "Data",
                id = UrlParameter.Optional
            });
            routes.MapRoute("BranchQuestionDelete", "Branch/Question/Delete/{id}", new
            {
                controller = "BranchQuestion",
                action = "Delete",
                id = UrlParameter.Optional
            });
            routes.MapRoute("BranchQuestionRegister", "Branch/Question/Register/{id}", new
            {
                controller = "BranchQuestion",
                action = "Register",
                id = UrlParameter.Optional
            });
            routes.MapRoute("BranchQuestionSelect", "Branch/Question/Select/{id}", new
            {
                controller = "BranchQuestion",
                action = "Select",
                id = UrlParameter.Optional
            });
            routes.MapRoute("BranchQuestionCategoryData", "Branch/Question/Category/Data/{id}", new
            {
                controller = "BranchQuestion",
                action = "CategoryData",
                id = UrlParameter.Optional
            });
            routes.MapRoute("BranchQuestionCategoryDelete", "Branch/Question/Category/Delete/{id}", new
            {
                controller = "BranchQuestion",
                action = "CategoryDelete",
                id = UrlParameter.Optional
            });
            routes.MapRoute("BranchQuestionCategoryRegister", "Branch/Question/Category/Register/{id}", new
            {
                controller = "BranchQuestion",
                action = "CategoryRegister",
                id = UrlParameter.Optional
            });
            routes.MapRoute("BranchQuestionCategoryComboBox", "Branch/Question/Category/ComboBox/{id}", new
            {
                controller = "BranchQuestion",
                action = "CategoryComboBox",
                id = UrlParameter.Optional
            });
            routes.MapRoute("BranchQuestionOptionData", "Branch/Question/Option/Data/{id}", new
            {
                controller = "BranchQuestion",
                action = "OptionData",
                id = UrlParameter.Optional
            });
            routes.MapRoute("BranchQuestionOptionDelete", "Branch/Question/Option/Delete/{id}", new
            {
                controller = "BranchQuestion",
                action = "OptionDelete",
                id = UrlParameter.Optional
            });
            routes.MapRoute("BranchQuestionOptionRegister", "Branch/Question/Option/Register/{id}", new
            {
                controller = "BranchQuestion",
                action = "OptionRegister",
                id = UrlParameter.Optional
            });
            // The Branch question catch-all. It must stay below every other "Branch/Question/..."
            // route, or a bare path such as "Branch/Question/Select" is sent to Index with id
            // "Select".
            routes.MapRoute("BranchQuestion", "Branch/Question/{id}", new
            {
                controller = "BranchQuestion",
                action = "Index",
                id = UrlParameter.Optional
            });

            // Answer routes for branches go to BranchOnlineExamAnswer. They are registered ahead
            // of the final "Branch/OnlineExam/{id}" route so that the literal "Answer" is not
            // taken as an id.
            routes.MapRoute("BranchOnlineExamAnswerExams", "Branch/OnlineExam/Answer/Exams/{id}", new
            {
                controller = "BranchOnlineExamAnswer",
                action = "Exams",
                id = UrlParameter.Optional
            });
            routes.MapRoute("BranchOnlineExamAnswerHolding", "Branch/OnlineExam/Answer/Holding/{id}", new
            {
                controller = "BranchOnlineExamAnswer",
                action = "Holding",
                id = UrlParameter.Optional
            });
            routes.MapRoute("BranchOnlineExamAnswerParticipient", "Branch/OnlineExam/Answer/Participient/{id}", new
            {
                controller = "BranchOnlineExamAnswer",
                action = "Participient",
                id = UrlParameter.Optional
            });
            routes.MapRoute("BranchOnlineExamAnswerData", "Branch/OnlineExam/Answer/Data/{id}", new
            {
                controller = "BranchOnlineExamAnswer",
                action = "Data",
                id = UrlParameter.Optional
            });
            // Index for the Branch answer pages. It is placed after the Exams, Holding,
            // Participient and Data subpaths for the same first-match reason as the Company group.
            routes.MapRoute("BranchOnlineExamAnswer", "Branch/OnlineExam/Answer/{id}", new
            {
                controller = "BranchOnlineExamAnswer",
                action = "Index",
                id = UrlParameter.Optional
            });

            // Holding register, data and delete routes for branches all go to BranchOnlineExam,
            // using the "Holding" action prefix.
            routes.MapRoute("BranchOnlineExamHoldingRegister", "Branch/OnlineExam/Holding/Register/{id}", new
            {
                controller = "BranchOnlineExam",
                action = "HoldingRegister",
                id = UrlParameter.Optional
            });
            routes.MapRoute("BranchOnlineExamHoldingData", "Branch/OnlineExam/Holding/Data/{id}", new
            {
                controller = "BranchOnlineExam",
                action = "HoldingData",
                id = UrlParameter.Optional
            });
            routes.MapRoute("BranchOnlineExamHoldingDelete", "Branch/OnlineExam/Holding/Delete/{id}", new
            {
                controller = "BranchOnlineExam",
                action = "HoldingDelete",
                id = UrlParameter.Optional
            });

            // These are five-segment option routes under the Branch exam question path. They reuse
            // the OptionData, OptionDelete and OptionRegister action names that BranchQuestion
            // also serves, on a different controller.
            routes.MapRoute("BranchOnlineExamQuestionOptionData", "Branch/OnlineExam/Question/Option/Data/{id}", new
            {
                controller = "BranchOnlineExam",
                action = "OptionData",
                id = UrlParameter.Optional
            });
            routes.MapRoute("BranchOnlineExamQuestionOptionDelete", "Branch/OnlineExam/Question/Option/Delete/{id}", new
            {
                controller = "BranchOnlineExam",
                action = "OptionDelete",
                id = UrlParameter.Optional
            });
            routes.MapRoute("BranchOnlineExamQuestionOptionRegister", "Branch/OnlineExam/Question/Option/Register/{id}", new
            {
                controller = "BranchOnlineExam",
                action = "OptionRegister",
                id = UrlParameter.Optional
            });
            // Question-level actions on BranchOnlineExam use the "Question" prefix, which keeps
            // them apart from the exam-level Data, Delete and Register actions on the same
            // controller.
            routes.MapRoute("BranchOnlineExamQuestionData", "Branch/OnlineExam/Question/Data/{id}", new
            {
                controller = "BranchOnlineExam",
                action = "QuestionData",
                id = UrlParameter.Optional
            });
            routes.MapRoute("BranchOnlineExamQuestionDelete", "Branch/OnlineExam/Question/Delete/{id}", new
            {
                controller = "BranchOnlineExam",
                action = "QuestionDelete",
                id = UrlParameter.Optional
            });
            routes.MapRoute("BranchOnlineExamQuestionRegister", "Branch/OnlineExam/Question/Register/{id}", new
            {
                controller = "BranchOnlineExam",
                action = "QuestionRegister",
                id = UrlParameter.Optional
            });

            // The Branch class routes mirror the Company class routes one for one.
            routes.MapRoute("BranchOnlineExamClassData", "Branch/OnlineExam/Class/Data/{id}", new
            {
                controller = "BranchOnlineExam",
                action = "ClassData",
                id = UrlParameter.Optional
            });
            routes.MapRoute("BranchOnlineExamClassDelete", "Branch/OnlineExam/Class/Delete/{id}", new
            {
                controller = "BranchOnlineExam",
                action = "ClassDelete",
                id = UrlParameter.Optional
            });
            routes.MapRoute("BranchOnlineExamClassRegister", "Branch/OnlineExam/Class/Register/{id}", new
            {
                controller = "BranchOnlineExam",
                action = "ClassRegister",
                id = UrlParameter.Optional
            });

            // These exam-level routes come before the catch-all that follows, so
            // "Branch/OnlineExam/Register" reaches Register rather than Index with id "Register".
            routes.MapRoute("BranchOnlineExamRegister", "Branch/OnlineExam/Register/{id}", new
            {
                controller = "BranchOnlineExam",
                action = "Register",
                id = UrlParameter.Optional
            });
            routes.MapRoute("BranchOnlineExamData", "Branch/OnlineExam/Data/{id}", new
            {
                controller = "BranchOnlineExam",
                action = "Data",
                id = UrlParameter.Optional
            });
            routes.MapRoute("BranchOnlineExamDelete", "Branch/OnlineExam/Delete/{id}", new
            {
                controller = "BranchOnlineExam",
                action = "Delete",
                id = UrlParameter.Optional
            });
            // The last route added for branches: "Branch/OnlineExam" or "Branch/OnlineExam/3"
            // reaches Index. Because it accepts any single segment as id, it must stay below every
            // other "Branch/OnlineExam/..." route.
            routes.MapRoute("BranchOnlineExam", "Branch/OnlineExam/{id}", new
            {
                controller = "BranchOnlineExam",
                action = "Index",
                id = UrlParameter.Optional
            });
        }
        #endregion        
    }
}
