Attribute VB_Name = "Module1"
