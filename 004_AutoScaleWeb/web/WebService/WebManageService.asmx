<%@ WebService Language="C#" Class="AutoScaleWeb.WebService.WebManageService" %>
