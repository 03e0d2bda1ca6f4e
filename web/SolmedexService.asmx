<%@ WebService Language="C#" Class="TalroVan.SolmedexService" %>
