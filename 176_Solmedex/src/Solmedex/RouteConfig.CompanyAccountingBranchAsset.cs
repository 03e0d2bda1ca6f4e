/*
 * Maps URLs under Company/Accounting and Branch/Asset to MVC controller actions by adding named
 * routes to a RouteCollection the caller passes in. Two static methods on the partial RouteConfig
 * class each add one area's routes, and the only state they share is that collection. Routing
 * tries routes in the order they were added and takes the first match. So each group lists its
 * literal-suffix routes (Delete, Register, Data and so on) before the catch-all "{id}" route for
 * the same prefix. Every route makes its trailing parameters optional, so a URL may stop before
 * them.
 */
using System.Web.Mvc;
using System.Web.Routing;

namespace Solmedex
{
    public partial class RouteConfig
    {
        /// <summary>
        /// Adds the accounting routes in groups, one group per controller. Calling it twice on one
        /// collection fails, because MapRoute throws ArgumentException for a route name that is
        /// already present. Its place among other registrations also matters: a broader pattern
        /// added earlier to the same collection could match these URLs first.
        /// </summary>
        public static void RegisterCompanyAccountingRoutes(RouteCollection routes)
        {
            // Delete and Register sit above the Group catch-all. Otherwise
            // "Company/Accounting/Group/Delete", with no id, would match "Group/{id}" and reach
            // Index with id set to "Delete".
            routes.MapRoute("CompanyAccountingGroupDelete", "Company/Accounting/Group/Delete/{id}", new { controller = "CompanyAccountingGroup", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAccountingGroupRegister", "Company/Accounting/Group/Register/{id}", new { controller = "CompanyAccountingGroup", action = "Register", id = UrlParameter.Optional });
            // The catch-all for the group prefix. "Company/Accounting/Group/7" reaches Index with
            // id "7", and "Company/Accounting/Group" reaches Index with no id value.
            routes.MapRoute("CompanyAccountingGroup", "Company/Accounting/Group/{id}", new { controller = "CompanyAccountingGroup", action = "Index", id = UrlParameter.Optional });

            // The CompanyAccountingCoding controller serves the Tafsily group, Tafsily and
            // Relation URLs. Their actions carry a prefix (TafsilyGroupDelete, TafsilyDelete,
            // RelationDelete) that keeps them apart from that controller's own Delete, Register
            // and Data actions mapped further down.
            routes.MapRoute("CompanyAccountingTafsilyGroupDelete", "Company/Accounting/Tafsily/Group/Delete/{id}", new { controller = "CompanyAccountingCoding", action = "TafsilyGroupDelete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAccountingTafsilyGroupRegister", "Company/Accounting/Tafsily/Group/Register/{id}", new { controller = "CompanyAccountingCoding", action = "TafsilyGroupRegister", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAccountingTafsilyGroupData", "Company/Accounting/Tafsily/Group/Data/{id}", new { controller = "CompanyAccountingCoding", action = "TafsilyGroupData", id = UrlParameter.Optional });

            // These do not clash with the Tafsily group routes above. For
            // "Company/Accounting/Tafsily/Group/Delete" the fourth segment "Group" fails the
            // literal "Delete" here, so only the group route can take that URL.
            routes.MapRoute("CompanyAccountingTafsilyDelete", "Company/Accounting/Tafsily/Delete/{id}", new { controller = "CompanyAccountingCoding", action = "TafsilyDelete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAccountingTafsilyRegister", "Company/Accounting/Tafsily/Register/{id}", new { controller = "CompanyAccountingCoding", action = "TafsilyRegister", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAccountingTafsilyData", "Company/Accounting/Tafsily/Data/{id}", new { controller = "CompanyAccountingCoding", action = "TafsilyData", id = UrlParameter.Optional });

            // Relation has no catch-all of its own, so a bare "Company/Accounting/Relation" URL
            // matches none of the patterns in this method.
            routes.MapRoute("CompanyAccountingRelationDelete", "Company/Accounting/Relation/Delete/{id}", new { controller = "CompanyAccountingCoding", action = "RelationDelete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAccountingRelationData", "Company/Accounting/Relation/Data/{id}", new { controller = "CompanyAccountingCoding", action = "RelationData", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAccountingRelationRegister", "Company/Accounting/Relation/Register/{id}", new { controller = "CompanyAccountingCoding", action = "RelationRegister", id = UrlParameter.Optional });

            routes.MapRoute("CompanyAccountingCodingDelete", "Company/Accounting/Coding/Delete/{id}", new { controller = "CompanyAccountingCoding", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAccountingCodingRegister", "Company/Accounting/Coding/Register/{id}", new { controller = "CompanyAccountingCoding", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAccountingCodingExtend", "Company/Accounting/Coding/Extend/{id}", new { controller = "CompanyAccountingCoding", action = "Extend", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAccountingCodingData", "Company/Accounting/Coding/Data/{id}", new { controller = "CompanyAccountingCoding", action = "Data", id = UrlParameter.Optional });
            // Modal/Data must come before Modal/{id}, or "Company/Accounting/Coding/Modal/Data"
            // would match the Modal route with id "Data". With an id, as in "Modal/Data/4", the
            // Modal route cannot match anyway, because it allows at most five segments.
            routes.MapRoute("CompanyAccountingCodingModalData", "Company/Accounting/Coding/Modal/Data/{id}", new { controller = "CompanyAccountingCoding", action = "ModalData", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAccountingCodingModal", "Company/Accounting/Coding/Modal/{id}", new { controller = "CompanyAccountingCoding", action = "Modal", id = UrlParameter.Optional });
            // Added after every "Coding/<word>" route. Placed earlier, it would take
            // "Company/Accounting/Coding/Extend" as Index with id "Extend".
            routes.MapRoute("CompanyAccountingCoding", "Company/Accounting/Coding/{id}", new { controller = "CompanyAccountingCoding", action = "Index", id = UrlParameter.Optional });

            // Detail URLs have six or seven segments, more than "Document/{id}" accepts, so their
            // position relative to the Document catch-all does not affect matching. Their order
            // among themselves is also free: each has its own literal in the fifth segment
            // (Delete, Register, Class, Info, Data).
            routes.MapRoute("CompanyAccountingDocumentDetailDelete", "Company/Accounting/Document/Detail/Delete/{id}", new { controller = "CompanyAccountingDocument", action = "DetailDelete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAccountingDocumentDetailRegister", "Company/Accounting/Document/Detail/Register/{id}", new { controller = "CompanyAccountingDocument", action = "DetailRegister", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAccountingDocumentDetailClassRegister", "Company/Accounting/Document/Detail/Class/Register/{id}", new { controller = "CompanyAccountingDocument", action = "DetailClassRegister", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAccountingDocumentDetailInfoRegister", "Company/Accounting/Document/Detail/Info/Register/{id}", new { controller = "CompanyAccountingDocument", action = "DetailInfoRegister", id = UrlParameter.Optional });
            // The only route here with two parameters.
            // "Company/Accounting/Document/Detail/Data/12/3" gives id "12" and PageIndex "3",
            // while ".../Detail/Data/12" gives id "12" and no PageIndex. A page cannot be given
            // without an id, because PageIndex is the later segment.
            routes.MapRoute("CompanyAccountingDocumentDetailData", "Company/Accounting/Document/Detail/Data/{id}/{PageIndex}", new { controller = "CompanyAccountingDocument", action = "DetailData", id = UrlParameter.Optional, PageIndex = UrlParameter.Optional });
            routes.MapRoute("CompanyAccountingDocumentSearch", "Company/Accounting/Document/Search/{id}", new { controller = "CompanyAccountingDocument", action = "Search", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAccountingDocumentSort", "Company/Accounting/Document/Sort/{id}", new { controller = "CompanyAccountingDocument", action = "Sort", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAccountingDocumentInsert", "Company/Accounting/Document/Insert/{id}", new { controller = "CompanyAccountingDocument", action = "Insert", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAccountingDocumentCopy", "Company/Accounting/Document/Copy/{id}", new { controller = "CompanyAccountingDocument", action = "Copy", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAccountingDocumentDelete", "Company/Accounting/Document/Delete/{id}", new { controller = "CompanyAccountingDocument", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAccountingDocumentRegister", "Company/Accounting/Document/Register/{id}", new { controller = "CompanyAccountingDocument", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAccountingDocumentArchive", "Company/Accounting/Document/Archive/{id}", new { controller = "CompanyAccountingDocument", action = "Archive", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAccountingDocumentCancel", "Company/Accounting/Document/Cancel/{id}", new { controller = "CompanyAccountingDocument", action = "Cancel", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAccountingDocumentControl", "Company/Accounting/Document/Control/{id}", new { controller = "CompanyAccountingDocument", action = "Control", id = UrlParameter.Optional });
            // Unlike its neighbours, this route has no id: the segment after Data binds as
            // PageIndex, so "Company/Accounting/Document/Data/2" gives PageIndex "2". It must stay
            // above the Document catch-all, which would otherwise take "Document/Data" as Index
            // with id "Data".
            routes.MapRoute("CompanyAccountingDocumentData", "Company/Accounting/Document/Data/{PageIndex}", new { controller = "CompanyAccountingDocument", action = "Data", PageIndex = UrlParameter.Optional });
            // The document catch-all comes after every "Document/<word>" route, for the same
            // reason as the Group and Coding catch-alls.
            routes.MapRoute("CompanyAccountingDocument", "Company/Accounting/Document/{id}", new { controller = "CompanyAccountingDocument", action = "Index", id = UrlParameter.Optional });

            // Review, Balance, Registration, Invoice, Cash, PersonelPayment, Setting and Premium
            // follow one pattern: literal-suffix routes first, then a "{id}" route to Index.
            routes.MapRoute("CompanyAccountingReviewData", "Company/Accounting/Review/Data/{id}", new { controller = "CompanyAccountingReview", action = "Data", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAccountingReviewRelation", "Company/Accounting/Review/Relation/{id}", new { controller = "CompanyAccountingReview", action = "Relation", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAccountingReview", "Company/Accounting/Review/{id}", new { controller = "CompanyAccountingReview", action = "Index", id = UrlParameter.Optional });

            // "Balance/Coding" goes to the CompanyAccountingBalance controller, not to
            // CompanyAccountingCoding. The third path segment picks the controller, and "Coding"
            // here is only the action.
            routes.MapRoute("CompanyAccountingBalanceCoding", "Company/Accounting/Balance/Coding/{id}", new { controller = "CompanyAccountingBalance", action = "Coding", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAccountingBalanceDetails", "Company/Accounting/Balance/Details/{id}", new { controller = "CompanyAccountingBalance", action = "Details", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAccountingBalanceRelation", "Company/Accounting/Balance/Relation/{id}", new { controller = "CompanyAccountingBalance", action = "Relation", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAccountingBalance", "Company/Accounting/Balance/{id}", new { controller = "CompanyAccountingBalance", action = "Index", id = UrlParameter.Optional });

            routes.MapRoute("CompanyAccountingRegistrationData", "Company/Accounting/Registration/Data/{id}", new { controller = "CompanyAccountingRegistration", action = "Data", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAccountingRegistrationRegister", "Company/Accounting/Registration/Register/{id}", new { controller = "CompanyAccountingRegistration", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAccountingRegistration", "Company/Accounting/Registration/{id}", new { controller = "CompanyAccountingRegistration", action = "Index", id = UrlParameter.Optional });

            routes.MapRoute("CompanyAccountingInvoiceData", "Company/Accounting/Invoice/Data/{id}", new { controller = "CompanyAccountingInvoice", action = "Data", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAccountingInvoiceRegister", "Company/Accounting/Invoice/Register/{id}", new { controller = "CompanyAccountingInvoice", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAccountingInvoice", "Company/Accounting/Invoice/{id}", new { controller = "CompanyAccountingInvoice", action = "Index", id = UrlParameter.Optional });

            routes.MapRoute("CompanyAccountingCashData", "Company/Accounting/Cash/Data/{id}", new { controller = "CompanyAccountingCash", action = "Data", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAccountingCashRegister", "Company/Accounting/Cash/Register/{id}", new { controller = "CompanyAccountingCash", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAccountingCash", "Company/Accounting/Cash/{id}", new { controller = "CompanyAccountingCash", action = "Index", id = UrlParameter.Optional });

            routes.MapRoute("CompanyAccountingPersonelPaymentData", "Company/Accounting/PersonelPayment/Data/{id}", new { controller = "CompanyAccountingPersonelPayment", action = "Data", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAccountingPersonelPaymentRegister", "Company/Accounting/PersonelPayment/Register/{id}", new { controller = "CompanyAccountingPersonelPayment", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAccountingPersonelPayment", "Company/Accounting/PersonelPayment/{id}", new { controller = "CompanyAccountingPersonelPayment", action = "Index", id = UrlParameter.Optional });

            // Setting and Premium have no Data route. "Company/Accounting/Setting/Data" therefore
            // matches the Setting catch-all and reaches Index with id "Data".
            routes.MapRoute("CompanyAccountingSettingRegister", "Company/Accounting/Setting/Register/{id}", new { controller = "CompanyAccountingSetting", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAccountingSetting", "Company/Accounting/Setting/{id}", new { controller = "CompanyAccountingSetting", action = "Index", id = UrlParameter.Optional });

            routes.MapRoute("CompanyAccountingPremiumRegister", "Company/Accounting/Premium/Register/{id}", new { controller = "CompanyAccountingPremium", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyAccountingPremium", "Company/Accounting/Premium/{id}", new { controller = "CompanyAccountingPremium", action = "Index", id = UrlParameter.Optional });
        }

        /// <summary>
        /// Adds the Branch/Asset routes. Their names all start with "Branch", so they cannot
        /// collide with the accounting names when both methods fill one collection.
        /// </summary>
        public static void RegisterBranchAssetRoutes(RouteCollection routes)
        {
            // Register, Delete and Data, plus the Image, Property and Place sub-routes, all sit
            // above the "Branch/Asset/Coding/{id}" catch-all. If they came after it,
            // "Branch/Asset/Coding/Data" would reach Index with id "Data" instead of the Data
            // action.
            routes.MapRoute("BranchAssetCodingRegister", "Branch/Asset/Coding/Register/{id}", new { controller = "BranchAssetCoding", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("BranchAssetCodingDelete", "Branch/Asset/Coding/Delete/{id}", new { controller = "BranchAssetCoding", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("BranchAssetCodingData", "Branch/Asset/Coding/Data/{id}", new { controller = "BranchAssetCoding", action = "Data", id = UrlParameter.Optional });

            routes.MapRoute("BranchAssetCodingImageDelete", "Branch/Asset/Coding/Image/Delete/{id}", new { controller = "BranchAssetCoding", action = "ImageDelete", id = UrlParameter.Optional });
            routes.MapRoute("BranchAssetCodingImageRegister", "Branch/Asset/Coding/Image/Register/{id}", new { controller = "BranchAssetCoding", action = "ImageRegister", id = UrlParameter.Optional });
            // The URL segment and the action name differ here. "Image/Data" runs the Images
            // action, just as Property/Data runs Properties and Place/Data runs Places below, so
            // renaming either side breaks the mapping.
            routes.MapRoute("BranchAssetCodingImageData", "Branch/Asset/Coding/Image/Data/{id}", new { controller = "BranchAssetCoding", action = "Images", id = UrlParameter.Optional });

            routes.MapRoute("BranchAssetCodingPropertyDelete", "Branch/Asset/Coding/Property/Delete/{id}", new { controller = "BranchAssetCoding", action = "PropertyDelete", id = UrlParameter.Optional });
            routes.MapRoute("BranchAssetCodingPropertyRegister", "Branch/Asset/Coding/Property/Register/{id}", new { controller = "BranchAssetCoding", action = "PropertyRegister", id = UrlParameter.Optional });
            routes.MapRoute("BranchAssetCodingPropertyData", "Branch/Asset/Coding/Property/Data/{id}", new { controller = "BranchAssetCoding", action = "Properties", id = UrlParameter.Optional });

            routes.MapRoute("BranchAssetCodingPlaceDelete", "Branch/Asset/Coding/Place/Delete/{id}", new { controller = "BranchAssetCoding", action = "PlaceDelete", id = UrlParameter.Optional });
            routes.MapRoute("BranchAssetCodingPlaceRegister", "Branch/Asset/Coding/Place/Register/{id}", new { controller = "BranchAssetCoding", action = "PlaceRegister", id = UrlParameter.Optional });
            routes.MapRoute("BranchAssetCodingPlaceData", "Branch/Asset/Coding/Place/Data/{id}", new { controller = "BranchAssetCoding", action = "Places", id = UrlParameter.Optional });

            // The catch-all for asset coding, added after every "Coding/<word>" route so those
            // literals are tried first.
            routes.MapRoute("BranchAssetCoding", "Branch/Asset/Coding/{id}", new { controller = "BranchAssetCoding", action = "Index", id = UrlParameter.Optional });

            routes.MapRoute("BranchAssetPlacementRegister", "Branch/Asset/Placement/Register/{id}", new { controller = "BranchAssetPlacement", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("BranchAssetPlacementDelete", "Branch/Asset/Placement/Delete/{id}", new { controller = "BranchAssetPlacement", action = "Delete", id = UrlParameter.Optional });

            // ComboBox must come before "Placement/{id}", which would otherwise take
            // "Branch/Asset/Placement/ComboBox" as Index with id "ComboBox".
            routes.MapRoute("BranchAssetPlacementComboBox", "Branch/Asset/Placement/ComboBox/{id}", new { controller = "BranchAssetPlacement", action = "ComboBox", id = UrlParameter.Optional });
            routes.MapRoute("BranchAssetPlacement", "Branch/Asset/Placement/{id}", new { controller = "BranchAssetPlacement", action = "Index", id = UrlParameter.Optional });

            // BranchAssetProperties is a separate controller from the Property routes of
            // BranchAssetCoding above. The prefixes "Branch/Asset/Properties" and
            // "Branch/Asset/Coding/Property" differ in their third segment, so they never match
            // the same URL.
            routes.MapRoute("BranchAssetPropertiesRegister", "Branch/Asset/Properties/Register/{id}", new { controller = "BranchAssetProperties", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("BranchAssetPropertiesDelete", "Branch/Asset/Properties/Delete/{id}", new { controller = "BranchAssetProperties", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("BranchAssetProperties", "Branch/Asset/Properties/{id}", new { controller = "BranchAssetProperties", action = "Index", id = UrlParameter.Optional });
        }
    }
}
