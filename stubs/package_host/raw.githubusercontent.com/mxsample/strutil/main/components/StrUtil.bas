Attribute VB_Name = "StrUtil"
' stand-in package source: see stubs/package_host/README.md
Public Function Reverse(ByVal s As String) As String
    Reverse = StrReverse(s)
End Function
