<%@ Application Codebehind="Global.asax.cs" Inherits="DataReader.Global" Language="C#" %>
