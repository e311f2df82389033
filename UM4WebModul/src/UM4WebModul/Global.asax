<%@ Application Codebehind="Global.asax.cs" Inherits="UM4WebModul.MvcApplication" Language="C#" %>
