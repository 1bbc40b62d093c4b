Attribute VB_Name = "MathUtil"
' stand-in package source: see stubs/package_host/README.md
Public Function Square(ByVal x As Double) As Double
    Square = x * x
End Function
