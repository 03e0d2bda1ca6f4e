/*
 * Builds the URL map for the branch accounting pages and the company asset pages by adding named
 * MVC routes to a RouteCollection passed in by the caller. Each route ties a fixed path prefix to
 * a controller and action and takes one optional trailing value, usually id, which model binding
 * hands to the action parameter of the same name. RouteCollection tries routes in the order they
 * were added and stops at the first match, so the order of the calls below matters. Within each
 * group, the longer literal paths come before the short "{id}" catch-all for that group. Route
 * names must be unique across the whole collection, including routes added by other registration
 * methods.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace Solmedex
{
    public partial class RouteConfig
    {
        /// <summary>
        /// Adds one route per accounting page or action, group by group, and changes nothing but
        /// the given collection. Routes already in the collection before this call are tried first,
        /// so a broader pattern added earlier could capture these URLs. No route has constraints,
        /// so the trailing segment can be any text. For example,
        /// "Branch/Accounting/Tafsily/Delete/abc" reaches TafsilyDelete with id "abc". Parsing or
        /// checking that value is left to the action.
        /// </summary>
        public static void RegisterBranchAccountingRoutes(RouteCollection routes)
        {

            #region Tafsily Group

            // The Group routes carry the literal "Group" as the fourth segment, so they cannot
            // collide with the plain Tafsily routes below. "Tafsily/Group/Delete/7" only matches
            // here, because the plain route expects "Delete" where this URL has "Group".
            routes.MapRoute(
                name: "BranchAccountingTafsilyGroupDelete",
                url: "Branch/Accounting/Tafsily/Group/Delete/{id}",
                defaults: new { controller = "BranchAccountingCoding", action = "TafsilyGroupDelete", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                name: "BranchAccountingTafsilyGroupRegister",
                url: "Branch/Accounting/Tafsily/Group/Register/{id}",
                defaults: new { controller = "BranchAccountingCoding", action = "TafsilyGroupRegister", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                name: "BranchAccountingTafsilyGroupData",
                url: "Branch/Accounting/Tafsily/Group/Data/{id}",
                defaults: new { controller = "BranchAccountingCoding", action = "TafsilyGroupData", id = UrlParameter.Optional }
            );

            #endregion

            #region Tafsily

            // When the id segment is left out, as in "Branch/Accounting/Tafsily/Delete", the id
            // route value is not set. An action that binds id to a non-nullable value type then
            // fails to bind, so those actions must accept a missing value or callers must always
            // send one.
            routes.MapRoute(
                name: "BranchAccountingTafsilyDelete",
                url: "Branch/Accounting/Tafsily/Delete/{id}",
                defaults: new { controller = "BranchAccountingCoding", action = "TafsilyDelete", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                name: "BranchAccountingTafsilyRegister",
                url: "Branch/Accounting/Tafsily/Register/{id}",
                defaults: new { controller = "BranchAccountingCoding", action = "TafsilyRegister", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                name: "BranchAccountingTafsilyData",
                url: "Branch/Accounting/Tafsily/Data/{id}",
                defaults: new { controller = "BranchAccountingCoding", action = "TafsilyData", id = UrlParameter.Optional }
            );

            #endregion

            #region Relation

            // The Relation group has Delete, Data and Register routes but no Index catch-all. A
            // URL such as "Branch/Accounting/Relation/5" matches none of the routes in this
            // method.
            routes.MapRoute(
                name: "BranchAccountingRelationDelete",
                url: "Branch/Accounting/Relation/Delete/{id}",
                defaults: new { controller = "BranchAccountingCoding", action = "RelationDelete", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                name: "BranchAccountingRelationData",
                url: "Branch/Accounting/Relation/Data/{id}",
                defaults: new { controller = "BranchAccountingCoding", action = "RelationData", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                name: "BranchAccountingRelationRegister",
                url: "Branch/Accounting/Relation/Register/{id}",
                defaults: new { controller = "BranchAccountingCoding", action = "RelationRegister", id = UrlParameter.Optional }
            );

            #endregion

            #region Coding

            // In the Coding group, the URLs end with an action word (Delete, Register, Extend)
            // while the action names have no prefix. This differs from the Tafsily and Relation
            // routes that share the same controller.
            routes.MapRoute(
                name: "BranchAccountingCodingDelete",
                url: "Branch/Accounting/Coding/Delete/{id}",
                defaults: new { controller = "BranchAccountingCoding", action = "Delete", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                name: "BranchAccountingCodingRegister",
                url: "Branch/Accounting/Coding/Register/{id}",
                defaults: new { controller = "BranchAccountingCoding", action = "Register", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                name: "BranchAccountingCodingExtend",
                url: "Branch/Accounting/Coding/Extend/{id}",
                defaults: new { controller = "BranchAccountingCoding", action = "Extend", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                name: "BranchAccountingCodingData",
                url: "Branch/Accounting/Coding/Data/{id}",
                defaults: new { controller = "BranchAccountingCoding", action = "Data", id = UrlParameter.Optional }
            );

            // "Modal/Data/{id}" must stay ahead of "Modal/{id}". Otherwise
            // "Branch/Accounting/Coding/Modal/Data" with no id would match the Modal route with id
            // "Data" and reach the wrong action.
            routes.MapRoute(
                name: "BranchAccountingCodingModalData",
                url: "Branch/Accounting/Coding/Modal/Data/{id}",
                defaults: new { controller = "BranchAccountingCoding", action = "ModalData", id = UrlParameter.Optional }
            );

            // This route must come before the Coding catch-all below. If it came after,
            // "Branch/Accounting/Coding/Modal" would reach Index with id "Modal".
            routes.MapRoute(
                name: "BranchAccountingCodingModal",
                url: "Branch/Accounting/Coding/Modal/{id}",
                defaults: new { controller = "BranchAccountingCoding", action = "Modal", id = UrlParameter.Optional }
            );

            // This is the catch-all for the Coding group and has to stay last in it. With four
            // segments it also matches any id-less form of the routes above, such as
            // "Coding/Delete", where "Delete" would become the id. Only the earlier registration
            // of those routes prevents that.
            routes.MapRoute(
                name: "BranchAccountingCoding",
                url: "Branch/Accounting/Coding/{id}",
                defaults: new { controller = "BranchAccountingCoding", action = "Index", id = UrlParameter.Optional }
            );
            #endregion

            #region Document

            // Every Document route goes to the BranchAccountingDocument controller. The
            // "Detail/..." routes come first, but their literal "Detail" segment already keeps
            // them apart from the top-level "Delete/{id}" and "Register/{id}" routes.
            routes.MapRoute(
                name: "BranchAccountingDocumentDetailDelete",
                url: "Branch/Accounting/Document/Detail/Delete/{id}",
                defaults: new { controller = "BranchAccountingDocument", action = "DetailDelete", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                name: "BranchAccountingDocumentDetailRegister",
                url: "Branch/Accounting/Document/Detail/Register/{id}",
                defaults: new { controller = "BranchAccountingDocument", action = "DetailRegister", id = UrlParameter.Optional }
            );

            // "Detail/Class/Register" and "Detail/Info/Register" have five literal segments before
            // id. They cannot be confused with "Detail/Register/{id}", because that route expects
            // "Register" where these URLs have "Class" or "Info".
            routes.MapRoute(
                name: "BranchAccountingDocumentDetailClassRegister",
                url: "Branch/Accounting/Document/Detail/Class/Register/{id}",
                defaults: new { controller = "BranchAccountingDocument", action = "DetailClassRegister", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                name: "BranchAccountingDocumentDetailInfoRegister",
                url: "Branch/Accounting/Document/Detail/Info/Register/{id}",
                defaults: new { controller = "BranchAccountingDocument", action = "DetailInfoRegister", id = UrlParameter.Optional }
            );

            // This route has two optional values. Only the trailing ones can be left out, so
            // values fill from the left. "Detail/Data/4" binds 4 to id and leaves PageIndex unset,
            // and "Detail/Data/4/2" binds id 4 and PageIndex 2. A page index cannot be given
            // without an id.
            routes.MapRoute(
                name: "BranchAccountingDocumentDetailData",
                url: "Branch/Accounting/Document/Detail/Data/{id}/{PageIndex}",
                defaults: new { controller = "BranchAccountingDocument", action = "DetailData", id = UrlParameter.Optional, PageIndex = UrlParameter.Optional }
            );

            routes.MapRoute(
                name: "BranchAccountingDocumentSearch",
                url: "Branch/Accounting/Document/Search/{id}",
                defaults: new { controller = "BranchAccountingDocument", action = "Search", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                name: "BranchAccountingDocumentSort",
                url: "Branch/Accounting/Document/Sort/{id}",
                defaults: new { controller = "BranchAccountingDocument", action = "Sort", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                name: "BranchAccountingDocumentInsert",
                url: "Branch/Accounting/Document/Insert/{id}",
                defaults: new { controller = "BranchAccountingDocument", action = "Insert", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                name: "BranchAccountingDocumentCopy",
                url: "Branch/Accounting/Document/Copy/{id}",
                defaults: new { controller = "BranchAccountingDocument", action = "Copy", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                name: "BranchAccountingDocumentDelete",
                url: "Branch/Accounting/Document/Delete/{id}",
                defaults: new { controller = "BranchAccountingDocument", action = "Delete", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                name: "BranchAccountingDocumentRegister",
                url: "Branch/Accounting/Document/Register/{id}",
                defaults: new { controller = "BranchAccountingDocument", action = "Register", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                name: "BranchAccountingDocumentArchive",
                url: "Branch/Accounting/Document/Archive/{id}",
                defaults: new { controller = "BranchAccountingDocument", action = "Archive", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                name: "BranchAccountingDocumentCancel",
                url: "Branch/Accounting/Document/Cancel/{id}",
                defaults: new { controller = "BranchAccountingDocument", action = "Cancel", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                name: "BranchAccountingDocumentControl",
                url: "Branch/Accounting/Document/Control/{id}",
                defaults: new { controller = "BranchAccountingDocument", action = "Control", id = UrlParameter.Optional }
            );

            // The only value this route takes is named PageIndex, not id.
            // "Branch/Accounting/Document/Data/3" therefore hands 3 to the action's PageIndex
            // parameter. The route is listed before the Document catch-all so that "Document/Data"
            // with no value does not become Index with id "Data".
            routes.MapRoute(
                name: "BranchAccountingDocumentData",
                url: "Branch/Accounting/Document/Data/{PageIndex}",
                defaults: new { controller = "BranchAccountingDocument", action = "Data", PageIndex = UrlParameter.Optional }
            );

            // This is the catch-all for the Document group. Any four-segment
            // "Branch/Accounting/Document/x" URL that none of the routes above matched arrives at
            // Index with id x.
            routes.MapRoute(
                name: "BranchAccountingDocument",
                url: "Branch/Accounting/Document/{id}",
                defaults: new { controller = "BranchAccountingDocument", action = "Index", id = UrlParameter.Optional }
            );
            #endregion

            #region Review

            // In this group, Data and Relation are added before the Index catch-all of the same
            // controller. If they were added after it, an id-less request for either one would
            // reach Index with the word as the id.
            routes.MapRoute(
                name: "BranchAccountingReviewData",
                url: "Branch/Accounting/Review/Data/{id}",
                defaults: new { controller = "BranchAccountingReview", action = "Data", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                name: "BranchAccountingReviewRelation",
                url: "Branch/Accounting/Review/Relation/{id}",
                defaults: new { controller = "BranchAccountingReview", action = "Relation", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                name: "BranchAccountingReview",
                url: "Branch/Accounting/Review/{id}",
                defaults: new { controller = "BranchAccountingReview", action = "Index", id = UrlParameter.Optional }
            );
            #endregion

            #region Balance

            // The Balance group follows the same layout: Coding, Details and Relation each take an
            // optional id and come before the Balance catch-all. Removing a specific route here
            // means its id-less URL falls through to Index instead of failing to match.
            routes.MapRoute(
                name: "BranchAccountingBalanceCoding",
                url: "Branch/Accounting/Balance/Coding/{id}",
                defaults: new { controller = "BranchAccountingBalance", action = "Coding", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                name: "BranchAccountingBalanceDetails",
                url: "Branch/Accounting/Balance/Details/{id}",
                defaults: new { controller = "BranchAccountingBalance", action = "Details", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                name: "BranchAccountingBalanceRelation",
                url: "Branch/Accounting/Balance/Relation/{id}",
                defaults: new { controller = "BranchAccountingBalance", action = "Relation", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                name: "BranchAccountingBalance",
                url: "Branch/Accounting/Balance/{id}",
                defaults: new { controller = "BranchAccountingBalance", action = "Index", id = UrlParameter.Optional }
            );
            #endregion

            #region Registration
            // The Registration group has only Data, Register and Index. The same ordering rule
            // applies: the two specific routes must stay above the catch-all.
            routes.MapRoute(
                name: "BranchAccountingRegistrationData",
                url: "Branch/Accounting/Registration/Data/{id}",
                defaults: new { controller = "BranchAccountingRegistration", action = "Data", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                name: "BranchAccountingRegistrationRegister",
                url: "Branch/Accounting/Registration/Register/{id}",
                defaults: new { controller = "BranchAccountingRegistration", action = "Register", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                name: "BranchAccountingRegistration",
                url: "Branch/Accounting/Registration/{id}",
                defaults: new { controller = "BranchAccountingRegistration", action = "Index", id = UrlParameter.Optional }
            );
            #endregion

            #region Invoice 

            // Invoice routes follow the same three-route pattern, with specific Data and Register
            // routes ahead of the Index catch-all.
            routes.MapRoute(
                name: "BranchAccountingInvoiceData",
                url: "Branch/Accounting/Invoice/Data/{id}",
                defaults: new { controller = "BranchAccountingInvoice", action = "Data", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                name: "BranchAccountingInvoiceRegister",
                url: "Branch/Accounting/Invoice/Register/{id}",
                defaults: new { controller = "BranchAccountingInvoice", action = "Register", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                name: "BranchAccountingInvoice",
                url: "Branch/Accounting/Invoice/{id}",
                defaults: new { controller = "BranchAccountingInvoice", action = "Index", id = UrlParameter.Optional }
            );
            #endregion

            #region Cash
            // Cash routes follow the same three-route pattern as Invoice and Registration.
            routes.MapRoute(
                name: "BranchAccountingCashData",
                url: "Branch/Accounting/Cash/Data/{id}",
                defaults: new { controller = "BranchAccountingCash", action = "Data", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                name: "BranchAccountingCashRegister",
                url: "Branch/Accounting/Cash/Register/{id}",
                defaults: new { controller = "BranchAccountingCash", action = "Register", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                name: "BranchAccountingCash",
                url: "Branch/Accounting/Cash/{id}",
                defaults: new { controller = "BranchAccountingCash", action = "Index", id = UrlParameter.Optional }
            );
            #endregion

            #region Personel Payment
            // The "PersonelPayment" URL segment and controller name must match exactly as written.
            // A differently spelled link finds no route here, because routes match only their
            // literal segments.
            routes.MapRoute(
                name: "BranchAccountingPersonelPaymentData",
                url: "Branch/Accounting/PersonelPayment/Data/{id}",
                defaults: new { controller = "BranchAccountingPersonelPayment", action = "Data", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                name: "BranchAccountingPersonelPaymentRegister",
                url: "Branch/Accounting/PersonelPayment/Register/{id}",
                defaults: new { controller = "BranchAccountingPersonelPayment", action = "Register", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                name: "BranchAccountingPersonelPayment",
                url: "Branch/Accounting/PersonelPayment/{id}",
                defaults: new { controller = "BranchAccountingPersonelPayment", action = "Index", id = UrlParameter.Optional }
            );

            #endregion

            #region Setting
            // The Setting group has only Register and Index. Any other word after "Setting/", such
            // as "Setting/Data", ends up at Index with that word as the id.
            routes.MapRoute(
                name: "BranchAccountingSettingRegister",
                url: "Branch/Accounting/Setting/Register/{id}",
                defaults: new { controller = "BranchAccountingSetting", action = "Register", id = UrlParameter.Optional }
            );

            // This is the last route this method adds. Any route added to the collection after
            // this call can only match URLs that none of the patterns above already captured.
            routes.MapRoute(
                name: "BranchAccountingSetting",
                url: "Branch/Accounting/Setting/{id}",
                defaults: new { controller = "BranchAccountingSetting", action = "Index", id = UrlParameter.Optional }
            );

            #endregion
        }

        /// <summary>
        /// Adds the company asset routes to the same collection. All route names here must differ
        /// from those registered by the accounting method and by any other registration, or
        /// MapRoute throws an ArgumentException.
        /// </summary>
        public static void RegisterCompanyAssetRoutes(RouteCollection routes)
        {

            #region Coding

            routes.MapRoute(
                name: "CompanyAssetCodingRegister",
                url: "Company/Asset/Coding/Register/{id}",
                defaults: new { controller = "CompanyAssetCoding", action = "Register", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                name: "CompanyAssetCodingDelete",
                url: "Company/Asset/Coding/Delete/{id}",
                defaults: new { controller = "CompanyAssetCoding", action = "Delete", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                name: "CompanyAssetCodingData",
                url: "Company/Asset/Coding/Data/{id}",
                defaults: new { controller = "CompanyAssetCoding", action = "Data", id = UrlParameter.Optional }
            );

            // The Image, Property and Place sub-groups use five-segment URLs ending in a literal
            // action word. They don't collide with the four-segment Register, Delete and Data
            // routes above, whose fourth segment would have to be "Register", "Delete" or "Data"
            // rather than "Image".
            routes.MapRoute(
                name: "CompanyAssetCodingImageDelete",
                url: "Company/Asset/Coding/Image/Delete/{id}",
                defaults: new { controller = "CompanyAssetCoding", action = "ImageDelete", id = UrlParameter.Optional }
            );


            routes.MapRoute(
                name: "CompanyAssetCodingImageRegister",
                url: "Company/Asset/Coding/Image/Register/{id}",
                defaults: new { controller = "CompanyAssetCoding", action = "ImageRegister", id = UrlParameter.Optional }
            );

            // The URL ends in "Data" but the action is "Images". Renaming either the URL or the
            // action name must keep this pairing, because nothing else links them.
            routes.MapRoute(
                name: "CompanyAssetCodingImageData",
                url: "Company/Asset/Coding/Image/Data/{id}",
                defaults: new { controller = "CompanyAssetCoding", action = "Images", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                name: "CompanyAssetCodingPropertyDelete",
                url: "Company/Asset/Coding/Property/Delete/{id}",
                defaults: new { controller = "CompanyAssetCoding", action = "PropertyDelete", id = UrlParameter.Optional }
            );


            routes.MapRoute(
                name: "CompanyAssetCodingPropertyRegister",
                url: "Company/Asset/Coding/Property/Register/{id}",
                defaults: new { controller = "CompanyAssetCoding", action = "PropertyRegister", id = UrlParameter.Optional }
            );

            // The URL ends in "Data" but the action is named "Properties", the same mismatch as
            // the Image data route.
            routes.MapRoute(
                name: "CompanyAssetCodingPropertyData",
                url: "Company/Asset/Coding/Property/Data/{id}",
                defaults: new { controller = "CompanyAssetCoding", action = "Properties", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                name: "CompanyAssetCodingPlaceDelete",
                url: "Company/Asset/Coding/Place/Delete/{id}",
                defaults: new { controller = "CompanyAssetCoding", action = "PlaceDelete", id = UrlParameter.Optional }
            );


            routes.MapRoute(
                name: "CompanyAssetCodingPlaceRegister",
                url: "Company/Asset/Coding/Place/Register/{id}",
                defaults: new { controller = "CompanyAssetCoding", action = "PlaceRegister", id = UrlParameter.Optional }
            );

            // The URL ends in "Data" but the action is named "Places".
            routes.MapRoute(
                name: "CompanyAssetCodingPlaceData",
                url: "Company/Asset/Coding/Place/Data/{id}",
                defaults: new { controller = "CompanyAssetCoding", action = "Places", id = UrlParameter.Optional }
            );

            // This is the catch-all for asset coding and stays last among the Coding routes.
            // Id-less URLs such as "Company/Asset/Coding/Image" do not reach it, because they have
            // five segments and this route takes at most four.
            routes.MapRoute(
                name: "CompanyAssetCoding",
                url: "Company/Asset/Coding/{id}",
                defaults: new { controller = "CompanyAssetCoding", action = "Index", id = UrlParameter.Optional }
            );
            #endregion

            // This route's optional value is named BranchID, so model binding passes it to an
            // action parameter called BranchID rather than id. The route has no Index fallback,
            // and the five-segment "ComboBox" path is its only pattern.
            routes.MapRoute(
                name: "CompanyAssetPlacementComboBox",
                url: "Company/Asset/Placement/ComboBox/{BranchID}",
                defaults: new { controller = "CompanyAssetPlacement", action = "ComboBox", BranchID = UrlParameter.Optional }
            );
            #region Properties
            // Register and Delete sit before the Properties catch-all. Without that order,
            // "Company/Asset/Properties/Delete" with no id would reach Index with id "Delete".
            routes.MapRoute(
                name: "CompanyAssetPropertiesRegister",
                url: "Company/Asset/Properties/Register/{id}",
                defaults: new { controller = "CompanyAssetProperties", action = "Register", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                name: "CompanyAssetPropertiesDelete",
                url: "Company/Asset/Properties/Delete/{id}",
                defaults: new { controller = "CompanyAssetProperties", action = "Delete", id = UrlParameter.Optional }
            );

            // This is the last route this method adds. Any "Company/Asset/Properties/x" URL not
            // matched above goes to Index with id x.
            routes.MapRoute(
                name: "CompanyAssetProperties",
                url: "Company/Asset/Properties/{id}",
                defaults: new { controller = "CompanyAssetProperties", action = "Index", id = UrlParameter.Optional }
            );
            #endregion
        }
    }
}
